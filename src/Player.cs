/*
 * Holds one flag for whether the run was cheated, on a scene Player found lazily through instance.
 */
using UnityEngine;

/// <summary>
/// The player: records whether this run was cheated.
/// </summary>
public class Player : MonoBehaviour
{
    private static Player s_Instance;
    private bool cheated = false;

    public static Player instance
    {
        get
        {
            if (s_Instance == null)
            {
                // Searched again on each access while none is found.
                s_Instance = FindObjectOfType(typeof(Player)) as Player;
            }
            return s_Instance;
        }
    }

    public bool Cheated
    {
        get { return cheated; }
        set { cheated = value; }
    }
}
