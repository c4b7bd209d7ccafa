// Stand-in for the Unity engine: sound, lights, animators, particles, materials, textures and
// cameras. Clips, materials and textures are blank placeholders; what a player would see or hear
// is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    public bool loop;
    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
        Engine.Log(FormattableString.Invariant($"sound {gameObject.name}: {clip?.name} volume {volume:0.00}{(loop ? " loop" : "")}"));
    }

    public void Stop() => isPlaying = false;
}

public class Light : Behaviour
{
    public override bool enabled
    {
        get => base.enabled;
        set
        {
            if (value != base.enabled) Engine.Log($"light {gameObject.name} {(value ? "on" : "off")}");
            base.enabled = value;
        }
    }
}

public class Animator : Behaviour
{
    public void SetTrigger(string name) => Engine.Log($"animator {gameObject.name}: {name}");
}

public class ParticleSystem : Component
{
    public void Play() => Engine.Log($"particles {gameObject.name} play");
    public void Stop() => Engine.Log($"particles {gameObject.name} stop");
}

public class MeshRenderer : Component
{
    public Material sharedMaterial;
    bool ownMaterial;

    /// <summary>This renderer's own copy of the shared material, made at the first use.</summary>
    public Material material
    {
        get
        {
            if (!ownMaterial) (sharedMaterial, ownMaterial) = (new Material(sharedMaterial), true);
            return sharedMaterial;
        }
    }
}

public class Material : Object
{
    readonly Dictionary<string, Color> colors = new();

    public Material() { }

    internal Material(Material source)
    {
        if (source == null) return;
        name = source.name;
        colors = new Dictionary<string, Color>(source.colors);
    }

    public void SetColor(string name, Color color) => colors[name] = color;
    public Color GetColor(string name) => colors.GetValueOrDefault(name);
}

/// <summary>Pixel coordinates wrap around (repeat), as Unity's default wrap mode does.</summary>
public class Texture2D : Object
{
    readonly int width, height;
    readonly Color[] pixels;

    public Texture2D(int width, int height) => (this.width, this.height, pixels) = (width, height, new Color[width * height]);

    public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
    public Color GetPixel(int x, int y) => pixels[Index(x, y)];
    public void Apply() { }

    int Index(int x, int y) => (y % height + height) % height * width + (x % width + width) % width;
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;

    /// <summary>The first enabled camera tagged MainCamera.</summary>
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

    /// <summary>A perspective ray from the camera through the screen point.</summary>
    public Ray ScreenPointToRay(Vector3 position)
    {
        float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        var direction = new Vector3((position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (position.y / Screen.height * 2 - 1) * tan, 1);
        return new Ray(transform.position, transform.rotation * direction);
    }
}
