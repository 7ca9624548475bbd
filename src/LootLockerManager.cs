/*
 * Starts a LootLocker guest session when the object starts and logs whether login succeeded; it
 * keeps no state.
 */
using UnityEngine;
using LootLocker.Requests;

public class LootLockerManager : MonoBehaviour
{
    void Start()
    {
        Login();
    }

    public void Login()
    {
        LootLockerSDKManager.StartGuestSession((response) =>
        {
            if (response.success) 
            {
                Debug.Log("Login successful");
            }
            else 
            {
                Debug.LogError("Login failed");
            }
        });
    }
}
