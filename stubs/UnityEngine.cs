// Stand-in for the Unity engine: only the members this library calls. Debug writes to the console;
// Application.version and Time.deltaTime are set by the host, as Unity's player settings and frame clock do.
using System;

namespace UnityEngine {
  public static class Debug {
    public static void Log(object message) {
      Console.WriteLine(message);
    }

    public static void LogWarning(object message) {
      Console.WriteLine("Warning: " + message);
    }

    public static void LogError(object message) {
      Console.WriteLine("Error: " + message);
    }
  }

  public static class Application {
    public static string version { get; set; }
  }

  public static class Time {
    public static float deltaTime { get; set; }
  }

  /// <summary>
  /// Empty here. In Unity, a ScriptableObject is made with ScriptableObject.CreateInstance, and
  /// creating one with new logs a warning.
  /// </summary>
  public class ScriptableObject { }

  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute { }
}
