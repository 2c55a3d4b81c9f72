// The start: does the host's part, the two scenes, the prefabs, the mouse and the toolbar buttons.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Program
{
    public static void Main()
    {
        Open();
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            Handle(line);
        }
        Engine.Frame(0.1f);
        foreach (GameObject obj in Engine.objects)
        {
            Console.WriteLine(obj.name + " " + obj.transform.position);
        }
    }

    // Fills the build settings, loads the menu and runs its first frame.
    public static void Open()
    {
        Engine.buildSettings["Menu"] = () => new GameObject("Menu").AddComponent<Menu>().gameObject.AddComponent<LevelLoader>();
        Engine.buildSettings["Game"] = () =>
        {
            GameObject ground = new GameObject("Ground");
            ground.transform.position = new Vector3(0, -1, 0);
            ground.transform.localScale = new Vector3(100, 1, 100);
            GameObject player = new GameObject("Player");
            player.transform.position = new Vector3(0, 2, -5);
            player.AddComponent<Camera>();
            Build build = player.AddComponent<Build>();
            build.wood = Prefab("Wood");
            build.glass = Prefab("Glass");
            build.log = Prefab("Log");
            build.brick = Prefab("Brick");
            build.stone = Prefab("Stone");
        };
        Application.LoadLevel("Menu");
        Engine.Frame(0.1f);
    }

    // A blank unit box, kept out of the scene as a prefab asset is.
    static Transform Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<ChangeName>();
        Engine.objects.Remove(prefab);
        return prefab.transform;
    }

    // One input line, then one frame; a button not in the scene does nothing.
    public static void Handle(string line)
    {
        string[] word = line.Split(' ');
        Build build = Object.FindObjectOfType<Build>();
        if (word[0] == "play")
        {
            Object.FindObjectOfType<LevelLoader>()?.Play();
        }
        else if (word[0] == "select")
        {
            build?.changeblock(int.Parse(word[1]));
        }
        else if (word[0] == "save")
        {
            build?.Save();
        }
        else if (word[0] == "down" || word[0] == "up")
        {
            Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0);
            Input.buttonDown = word[0] == "down";
            Input.buttonUp = word[0] == "up";
        }
        else if (word[0] == "wait")
        {
            for (int i = 0; i < Math.Round(double.Parse(word[1]) * 10); i++)
            {
                Engine.Frame(0.1f);
            }
        }
        Engine.Frame(0.1f);
    }
}
