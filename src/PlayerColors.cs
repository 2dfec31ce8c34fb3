/*
 * Serializable per-player bundle of material, trail, light and ID, filled in the Inspector and
 * exposed only through read-only properties.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerColors
{
    [SerializeField]
    Material playerMaterial;
    [SerializeField]
    TrailRenderer playerTrail;
    [SerializeField]
    int playerID;
    [SerializeField]
    Light playerLight;

    public Material PlayerMat
    {
        get { return playerMaterial; }
    }

    public TrailRenderer PlayerTrail
    {
        get { return playerTrail; }
    }

    public Light PlayerLight
    {
        get { return playerLight; }
    }

    public int PlayerID
    {
        get { return playerID; }
    }
}
