// The start: the host's part of a built game and no more. It loads the first scene, runs the frames,
// hands on typed input and prints the screen after each command. Unity's player does this on a phone.
using System;
using System.Globalization;
using System.Text;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Start(args.Length > 0 ? args[0] : "main");
        Console.WriteLine(Show());
        string line;
        while (!Frame.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            Do(line);
            Console.WriteLine(Show());
        }
    }

    /// <summary>Loads the scene, runs the first frame, then connects Tapjoy as the SDK's auto-connect would.</summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Frame.Run();
        Tapjoy.Connect();
    }

    /// <summary>One command: click NAME, key NAME, touch began|moved|ended X Y, scroll X [VX], wait SECONDS.</summary>
    public static void Do(string command)
    {
        string[] words = command.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                Click(rest);
                break;
            case "key":
                Frame.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "touch":
                var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), args[0], true);
                Frame.SetTouch(phase, new Vector2(Number(args[1]), Number(args[2])));
                break;
            case "scroll":
                var scroll = (ScrollRect)UnityEngine.Object.FindObjectOfType(typeof(ScrollRect));
                if (scroll == null)
                {
                    Console.WriteLine("no stage list on screen");
                    return;
                }
                scroll.normalizedPosition = new Vector2(Number(args[0]), scroll.normalizedPosition.y);
                scroll.velocity = new Vector2(args.Length > 1 ? Number(args[1]) : 0, 0);
                Frame.SetTouch(TouchPhase.Ended, new Vector2(960, 540));
                break;
            case "wait":
                for (int i = (int)Math.Round(Number(rest) * 60); i > 1 && !Frame.QuitRequested; i--)
                    Frame.Run();
                break;
            default:
                Console.WriteLine("commands: click NAME, key NAME, touch began|moved|ended X Y, scroll X [VX], wait SECONDS");
                return;
        }
        Frame.Run();
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>A pointer click, given to the object's Button or Toggle only if that is active and enabled.</summary>
    static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        var handler = target == null ? null : target.GetComponent<Selectable>();
        if (target == null)
            Console.WriteLine("nothing named " + name + " on screen");
        else if (handler != null && handler.isActiveAndEnabled)
        {
            try
            {
                ((IPointerClickHandler)handler).OnPointerClick(new PointerEventData());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// The active screens under the canvas with their visible texts and sprites (of the stage list, the
    /// page in view), then the fire pieces.
    /// </summary>
    public static string Show()
    {
        var text = new StringBuilder("--- screen ---\n");
        GameObject canvas = GameObject.Find("Canvas");
        for (int i = 0; canvas != null && i < canvas.transform.childCount; i++)
        {
            Transform screen = canvas.transform.GetChild(i);
            if (screen.gameObject.activeSelf)
            {
                text.Append(screen.name);
                Describe(screen, text);
                text.Append('\n');
            }
        }
        foreach (PlayerFire piece in UnityEngine.Object.FindObjectsOfType<PlayerFire>())
            text.Append(piece.name + " " + (Vector2)piece.transform.position + " " + piece.mSTATE + "\n");
        return text.ToString().TrimEnd();
    }

    static void Describe(Transform t, StringBuilder text)
    {
        Text label = t.GetComponent<Text>();
        if (label != null && label.text.Length > 0 && label.color.a > 0)
            text.Append(" \"" + label.text + "\"" + (label.color.a < 1 ? "(dim)" : ""));
        Image image = t.GetComponent<Image>();
        if (image != null && image.sprite != null)
            text.Append(" [" + image.sprite.name + "]");
        ScrollRect list = t.parent == null ? null : t.parent.GetComponent<ScrollRect>();
        int page = list == null ? -1 : (int)Math.Round(list.normalizedPosition.x * (t.childCount - 1));
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf && (page < 0 || i == page))
                Describe(t.GetChild(i), text);
    }
}
