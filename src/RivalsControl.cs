/*
 * Defines the Rivals and Bounties tab values accepted by gotoScreen.
 */
using UnityEngine;

public class RivalsControl : MonoBehaviour
{
    public enum RivalsTab { RIVALS, BOUNTIES }

    public void gotoScreen(RivalsTab tab)
    {
    }
}
