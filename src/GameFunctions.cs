/*
 * Helpers: shows one menu of an array and logs a PlayFab error report.
 */
using PlayFab;
using UnityEngine;

public static class GameFunctions
{
    // Shows menu index alone
    public static void ChangeMenu(GameObject[] menus, int index)
    {
        // An index outside the array hides every menu.
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(i == index);
        }
    }

    public static void OnAPIError(PlayFabError error)
    {
        Debug.LogError(error.GenerateErrorReport());
    }
}
