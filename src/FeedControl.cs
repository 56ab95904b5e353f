/*
 * Holds a scene-assigned Categories object for the feed screen.
 */
using UnityEngine;

public class FeedControl : MonoBehaviour
{
    public GameObject Categories;
}
