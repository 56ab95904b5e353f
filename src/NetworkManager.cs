/*
 * Keeps a single manager alive across scene loads and provides a coroutine that posts a form and
 * waits for the response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : SingeltonBase<NetworkManager>
{
    public override void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public IEnumerator sendAPIRequest()
    {
        WWWForm requestForm = new WWWForm();
        requestForm.AddField("", "");

        WWW request = new WWW("http://games", requestForm);
        if (!request.isDone)
        {
            // Yielding the request lets Unity resume this coroutine once the request completes.
            yield return request;
        }
    }
}
