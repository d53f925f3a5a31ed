/*
 * Holds the three choice buttons whose clicks the conversion controller handles.
 */
using UnityEngine;

public class ConvertFacebookAlreadyHaveAccount : MonoBehaviour
{ 
	public GameObject ButtonContinueCurrentAccount;
	public GameObject ButtonContinueWithOldAccount;
	public GameObject ButtonContinueWithoutAnyChanges;
}
