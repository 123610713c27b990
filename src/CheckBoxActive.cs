using UnityEngine;
using System;

/// <summary>
/// Relays the OnActivate message to subscribers of Activate.
/// </summary>
public class CheckBoxActive : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        
	}

    void OnActivate()
    {
        if (Activate != null)
        {
            Activate(this, new EventArgs());
        }
    }


    public event System.EventHandler Activate;
}
