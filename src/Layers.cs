/*
 * Maps enum values to Unity layer names and applies them. LayerToName builds physics layer names,
 * most suffixed with a rail id, for GameObject.layer and raycast masks. SpriteLayerToName builds
 * sorting layer names, which set draw order. Each name must exist in the project's layer settings,
 * or LayerMask.NameToLayer finds no layer.
 */
using UnityEngine;

public static class Layers
{
    /// <summary>
    /// Rail-specific kinds append railId, so (Player1, 2) gives "player1rail2"; Default and Prop
    /// ignore it.
    /// </summary>
    public static string LayerToName(LayerType lt, int railId = -1)
    {
        switch (lt)
        {
            case LayerType.Rail:
                return "rail" + railId;
            case LayerType.Walkable:
                return "walkable" + railId;
            case LayerType.Player0:
                return "player0rail" + railId;
            case LayerType.Player1:
                return "player1rail" + railId;
            case LayerType.Reward:
                return "reward" + railId;
            case LayerType.Default:
                return "Default";
            case LayerType.Prop:
                return "prop";
            default:
                throw new System.Exception("LayerType not found");
        }
    }

    /// <summary>
    /// Id-suffixed kinds work like LayerToName, e.g. (Player, 0) gives "player0"; BackgroundProps,
    /// ForegroundProps and BackgroundLights ignore id.
    /// </summary>
    public static string SpriteLayerToName(SpriteLayerType slt, int id = -1)
    {
        switch (slt)
        {
            case SpriteLayerType.Background:
                return "background" + id;
            case SpriteLayerType.BackgroundProps:
                return "backgroundProps";
            case SpriteLayerType.Rail:
                return "rail" + id;
            case SpriteLayerType.Layer:
                return "layer" + id;
            case SpriteLayerType.Player:
                return "player" + id;
            case SpriteLayerType.Smoke:
                return "smoke" + id;
            case SpriteLayerType.Obstacle:
                return "obstacle" + id;
            case SpriteLayerType.ForegroundProps:
                return "foregroundProps";
            case SpriteLayerType.BackgroundLights:
                return "lights";
            default:
                throw new System.Exception("SpriteLayerType not found");
        }
    }

    public static void SetLayerRecursively(GameObject go, LayerType lt, int railId = -1)
    {
        var layer = LayerMask.NameToLayer(LayerToName(lt, railId));
        // Passing true includes inactive children, so objects enabled later already carry the
        // layer.
        foreach (var t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }

    static void PlaceSpritesInLayerName(GameObject go, string name)
    {
        var parent_sr = go.GetComponent<SpriteRenderer>();
        if (parent_sr != null)
        {
            parent_sr.sortingLayerName = name;
        }

        var parent_ps = go.GetComponent<ParticleSystem>();
        if (parent_ps != null)
            parent_ps.GetComponent<Renderer>().sortingLayerName = name;

        // Unlike SetLayerRecursively, these lookups skip inactive children; they also return
        // components on go itself.
        var ps = go.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in ps)
        {
            p.GetComponent<Renderer>().sortingLayerName = name;
        }
        var srs = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sr in srs)
        {
            sr.sortingLayerName = name;
        }
    }

    public static void PlaceSpritesInLayer(GameObject go, SpriteLayerType lt, int id = -1)
    {
        string name = SpriteLayerToName(lt, id);
        PlaceSpritesInLayerName(go, name);
    }

    /// <summary>
    /// Only player ids 0 and 1 have layers; any other id throws.
    /// </summary>
    public static void SetPlayerLayer(GameObject go, int playerId, int railId)
    {
        switch (playerId)
        {
            case 0:
                SetLayerRecursively(go, LayerType.Player0, railId);
                break;
            case 1:
                SetLayerRecursively(go, LayerType.Player1, railId);
                break;
            default:
                throw new System.Exception("PlayerId invalid (not 0 nor 1) : " + playerId);
        }

    }

    public static void PlaceSpritesOnSameLayer(GameObject go, GameObject target)
    {
        // Copies the sorting layer of the first SpriteRenderer found under target; a target with
        // no active SpriteRenderer makes the index throw.
        string name = target.GetComponentsInChildren<SpriteRenderer>()[0].sortingLayerName;
        PlaceSpritesInLayerName(go, name);
    }

    /// <summary>
    /// Sets one bit per named layer, e.g. layers 8 and 9 give (1&lt;&lt;8)|(1&lt;&lt;9) = 768; a
    /// repeated layer sets the same bit again, with no effect.
    /// </summary>
    public static int GetLayerMask(params (LayerType, int)[] layers)
    {
        int mask = 0;
        foreach ((LayerType lt, int railId) in layers)
        {
            mask |= (1 << LayerMask.NameToLayer(LayerToName(lt, railId)));
        }
        return mask;
    }

    public static int GetLayer(LayerType lt, int railId = -1)
    {
        return LayerMask.NameToLayer(LayerToName(lt, railId));
    }
}
