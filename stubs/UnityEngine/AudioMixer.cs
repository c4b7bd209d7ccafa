// Stand-in for the Unity engine: a placeholder for the UnityEngine.Audio namespace.
namespace UnityEngine.Audio;

/// <summary>Placeholder: GameController names this namespace and uses nothing from it.</summary>
public class AudioMixer : Object { }
