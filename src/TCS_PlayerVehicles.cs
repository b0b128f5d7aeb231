/*
 * Vehicle catalogue asset, loaded from Resources on first access and cached. The menu uses each
 * entry's array position as its vehicle index.
 */
using UnityEngine;

public class TCS_PlayerVehicles : ScriptableObject {

    public static TCS_PlayerVehicles instance;

    public Vehicles[] vehicles;

    public static TCS_PlayerVehicles Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load("TCS_PlayerVehicles") as TCS_PlayerVehicles;

            return instance;
        }
    }

    [System.Serializable]
    public class Vehicles
    {
        public GameObject vehicle;
        [Space]
        public float price = 0f;
        public bool unlocked = false;
        [Space]
        public bool selectableForHighway = true;
        public bool selectableForArena = true;
    }

}
