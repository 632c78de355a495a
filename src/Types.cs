/*
 * Shared vocabulary for the game: enums naming obstacle kinds, depths, layers, colours, prop
 * placement and input devices, two inspector-editable structs for sound and background settings,
 * and two small interfaces for taking damage and reading or writing a score.
 */
using UnityEngine;

[System.Serializable]
public enum ObstacleType { Container, ContainerRamp, LowBarrier, HighBarrier, None, TotalBarrier, };

[System.Serializable]
public enum BackgroundDepth {Back, Rail2, Rail1, Rail0};


public enum LayerType { Rail, Walkable, Player0, Player1, Reward, Default, Prop};

public enum SpriteLayerType { Background, BackgroundProps, Rail, Layer, Player, Smoke, Obstacle, ForegroundProps, BackgroundLights };

[System.Serializable]
public enum ContainerColor { Null, Redish, Greenish };

[SerializeField]
public enum PropType { Foreground, Background}

[System.Serializable]
public struct Audio {
    public AudioClip clip;
    /// <summary>
    /// The range only shapes the inspector slider; code can still assign a volume outside 0 to 1.
    /// </summary>
    [Range(0f,1f)]
    public float volume;
}

[System.Serializable]
public struct BackgroundConfig {
    public Sprite sprite;
    public float depth;
    [Tooltip("The sorting layer of the background. The higher the value, the more in the background.")]
    public int sortingLayer;
}

public enum InputType { Keyboard, Controller };

public interface IDamageable
{
    void GetDamage(int damage);
}

public interface GameManagerInterface
{
    long GetScore();
    void SetScore(long score);
}
