using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game from its first scene, then reads commands from standard input until it ends:
/// "frames N" runs N frames, "tap X Y" touches the screen at pixels X, Y (origin at the bottom left) and runs the
/// frames the touch takes, "drag X1 Y1 X2 Y2" moves a touch from one point to the other over 10 frames, "type TEXT" types the text (the rest of the line) on the device's keyboard, "show" prints the active objects (name, screen rectangle, text). Lines starting with #
/// are skipped. Options: --data DIR keeps the game's files (PlayerPrefs, downloads) there; --screen WxH.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Path.GetTempPath(), "game-runner");
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data") data = args[i + 1];
            if (args[i] == "--screen")
            {
                string[] size = args[i + 1].Split('x');
                Screen.width = int.Parse(size[0]);
                Screen.height = int.Parse(size[1]);
            }
        }
        Application.SetDataRoot(data);
        // Kinesis posts go to KINESIS_ENDPOINT when set, else to this machine, never to the code's own endpoint.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("KINESIS_ENDPOINT")))
            AWSSignatureV4_S3_Sample.Util.HttpHelpers.EndpointOverride = "http://127.0.0.1:9";

        StartScene.Create();

        string line;
        while ((line = Console.In.ReadLine()) != null && !Application.QuitRequested)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            switch (words[0])
            {
                case "frames":
                    Engine.Frames(int.Parse(words[1]));
                    break;
                case "tap":
                    Input.Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    while (Input.HasQueuedInput) Engine.Frame();
                    break;
                case "drag":
                    float[] at = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                    Input.Drag(new Vector2(at[0], at[1]), new Vector2(at[2], at[3]), 10);
                    while (Input.HasQueuedInput) Engine.Frame();
                    break;
                case "type":
                    Input.Type(line.Trim().Substring(4).TrimStart());
                    while (Input.HasQueuedInput) Engine.Frame();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        return 0;
    }

    /// <summary>
    /// Each active object, indented under its parent; a rendered one with its screen rectangle (x, y, width,
    /// height in pixels, through the camera that draws its layer), a text with its text.
    /// </summary>
    public static void Show()
    {
        Console.WriteLine("--- show (frame " + Time.frameCount + ")");
        foreach (GameObject root in Engine.Roots()) Show(root, 0);
        Console.WriteLine("---");
    }

    private static void Show(GameObject g, int depth)
    {
        if (!g.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + g.name;
        Renderer renderer = g.GetComponent<Renderer>();
        if (renderer != null && renderer.enabled)
        {
            Bounds b = renderer.bounds;
            // The camera that draws the layer and sees the object, the one drawing the fewest layers first (every camera
            // draws every layer unless a view says otherwise), then the one drawn last.
            Camera[] cameras = Camera.allCameras.Where(c => (c.cullingMask & (1 << g.layer)) != 0)
                .OrderBy(c => System.Numerics.BitOperations.PopCount((uint)c.cullingMask)).ThenByDescending(c => c.depth).ToArray();
            Camera camera = cameras.FirstOrDefault(c => Sees(c, b.center)) ?? cameras.FirstOrDefault();
            Vector3 min = camera == null ? Vector3.zero : camera.WorldToScreenPoint(b.min), max = camera == null ? Vector3.zero : camera.WorldToScreenPoint(b.max);
            if (camera != null) line += string.Format(CultureInfo.InvariantCulture, " [{0:0},{1:0} {2:0}x{3:0}]", min.x, min.y, max.x - min.x, max.y - min.y);
        }
        TextMesh text = g.GetComponent<TextMesh>();
        if (text != null && text.text.Length > 0) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        tk2dTextMesh tk2dText = g.GetComponent<tk2dTextMesh>();
        if (tk2dText != null && tk2dText.text.Length > 0) line += " \"" + tk2dText.text.Replace("\n", "\\n") + "\"";
        Console.WriteLine(line);
        foreach (Transform child in g.transform) Show(child.gameObject, depth + 1);
    }

    private static bool Sees(Camera camera, Vector3 point)
    {
        Vector3 screen = camera.WorldToScreenPoint(point);
        return screen.z > 0 && screen.x >= 0 && screen.y >= 0 && screen.x <= Screen.width && screen.y <= Screen.height;
    }
}
