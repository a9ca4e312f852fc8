// Stand-in for part of the Unity engine (UnityEngine.dll), written for this module from what its
// scripts call; not Unity's code. It holds what the host sets (editor or device, the game's bundle
// id, the screen's size), the log, the store links, random numbers, Resources, the value types and
// the inspector's attributes. Nothing is drawn: a texture is a blank with a name.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// OpenURL writes the link as one line on standard output.
    /// </summary>
    public static class Application
    {
        public static bool isEditor;
        public static string bundleIdentifier;

        public static void OpenURL(string url) => Console.WriteLine(url);
    }

    public static class Screen
    {
        public static int width;
        public static int height;
    }

    /// <summary>
    /// LogError writes to standard error.
    /// </summary>
    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>
        /// From min up to, but not including, max.
        /// </summary>
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    /// <summary>
    /// Load reads path + ".json" from the Resources folder beside the running program into a new
    /// asset: its public fields, enums by name and textures by name. No file gives null.
    /// </summary>
    public static class Resources
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter(), new TextureByName() },
        };

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            T asset = JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        class TextureByName : JsonConverter<Texture>
        {
            public override Texture Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) => new Texture { name = reader.GetString() };

            public override void Write(Utf8JsonWriter writer, Texture value, JsonSerializerOptions options) => writer.WriteStringValue(value.name);
        }
    }

    public class Texture : Object
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity => new Quaternion { w = 1f };
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public static Color white => new Color(1f, 1f, 1f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) => this.header = header;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute(float height = 8f) => this.height = height;
    }

    /// <summary>
    /// AddComponent adds the named component first when the object lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }
}
