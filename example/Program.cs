/*
 * Builds one playable scene and drives it from standard input a line at a time. A line may open
 * with a frame count and names the keys to hold. Hold turns its words into input axes, Host.Frame
 * advances the scene by 1/60 s per frame, and Print then writes the health and score texts and
 * each live object. Scene must run before any frame, because Host.Reset inside it clears the
 * static state that frames read. The loop stops at end of input or at the first frame that reports
 * a quit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host's part: lays out the scene that Unity would load, plays it from typed input and prints the screen.
public static class Program
{
    public static void Main()
    {
        Scene();
        // Counts across lines, so the printed number is the total since the scene was built.
        int frame = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // "30 w d" holds w and d for 30 frames, "w" runs one frame, and "0" or a negative
            // count runs none but still prints.
            int frames = words.Length > 0 && int.TryParse(words[0], out int count) ? count : 1;
            // Axes are held for all of the line's frames. A line naming no key releases them,
            // while the mouse position stays until a later mouse= word.
            Hold(words);
            for (int i = 0; i < frames; i++)
            {
                frame++;
                // A quit skips the rest of the line and prints the quitting frame.
                if (!Host.Frame(1 / 60f))
                {
                    Print(frame);
                    Console.WriteLine("quit");
                    return;
                }
            }
            Print(frame);
        }
    }

    // A new scene, with values chosen so that the game plays.
    public static void Scene()
    {
        // Every new GameObject joins the host's scene, so this must come first.
        Host.Reset();
        Text health = new GameObject("Health").AddComponent<Text>();
        Text score = new GameObject("Score").AddComponent<Text>();

        GameObject player = new GameObject("Player") { tag = "Player" };
        PlayerScript playerScript = player.AddComponent<PlayerScript>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Collider2D>();
        GameObject sword = Child(player, "Sword", "Player Sword", 0.6f);
        Set(sword.AddComponent<SwordScript>(), ("meleeCooldown", 0.5f), ("meleeExtendTime", 0.2f), ("meleeExtendDistance", 0.5f), ("scoreText", score));
        Set(sword.AddComponent<Collider2D>(), ("isTrigger", true), ("radius", 0.2f));
        Set(playerScript, ("moveSpeed", 4f), ("teleportCooldown", 2f), ("healthText", health), ("sword", sword.AddComponent<SpriteRenderer>()));

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        Set(camera.AddComponent<CameraScript>(), ("target", player.transform));

        GameObject bullet = new GameObject("Enemy Bullet") { tag = "Enemy Bullet" };
        Set(bullet.AddComponent<EnemyBulletScript>(), ("bulletSpeed", 5f), ("bulletCooldown", 0.25f));
        Set(bullet.AddComponent<Collider2D>(), ("radius", 0.15f));
        // Out of the scene, the bullet is only a template that Instantiate copies.
        Host.Prefab(bullet);

        Set(new GameObject("Spawner").AddComponent<EnemySpawnScript>(),
            ("minDistance", 4f), ("maxDistance", 7f), ("startingEnemies", 3f), ("enemyCooldown", 3f),
            ("minX", -8f), ("maxX", 8f), ("minY", -6f), ("maxY", 6f),
            ("basicEnemy", Enemy<EnemyMeleeScript>("Basic Enemy", 4f, 1.5f)),
            ("rangedEnemy", Enemy<EnemyRangedScript>("Ranged Enemy", 6f, 1f, ("bulletReloadTime", 1.5f), ("bullet", bullet))),
            ("turretEnemy", Enemy<EnemyRangedScript>("Turret Enemy", 7f, 0f, ("bulletReloadTime", 1f), ("bullet", bullet))));
    }

    // An enemy prefab, with a weakspot at its back.
    static GameObject Enemy<T>(string name, float range, float moveSpeed, params (string, object)[] fields) where T : MonoBehaviour, new()
    {
        GameObject enemy = new GameObject(name) { tag = "Enemy" };
        // Both Set calls look fields up on T: the inner one sets the type's own fields, the outer
        // one those every enemy shares.
        Set(Set(enemy.AddComponent<T>(), fields), ("enemyRange", range), ("enemyMoveSpeed", moveSpeed), ("enemyRotateSpeed", 90f), ("enemyFov", 120f), ("maxMovingAngle", 30f));
        enemy.AddComponent<Collider2D>();
        GameObject weakspot = Child(enemy, "Weakspot", "Enemy Weakspot", -0.5f);
        weakspot.AddComponent<WeakspotScript>();
        Set(weakspot.AddComponent<Collider2D>(), ("isTrigger", true), ("radius", 0.25f));
        Host.Prefab(enemy);
        return enemy;
    }

    /// <summary>
    /// The parent is set first so that ahead is measured along the parent's own y axis; -0.5 puts a
    /// weakspot behind its enemy.
    /// </summary>
    static GameObject Child(GameObject parent, string name, string tag, float ahead)
    {
        GameObject child = new GameObject(name) { tag = tag };
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(0, ahead, 0);
        return child;
    }

    // Sets inspector fields, private ones too, by reflection, as Unity's scene loader does.
    public static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    // w s and a d are the Vertical and Horizontal axes, as Unity's default input settings map them.
    static void Hold(string[] keys)
    {
        // Opposite keys cancel: "w s" gives 0.
        Input.SetAxis("Vertical", (keys.Contains("w") ? 1 : 0) - (keys.Contains("s") ? 1 : 0));
        Input.SetAxis("Horizontal", (keys.Contains("d") ? 1 : 0) - (keys.Contains("a") ? 1 : 0));
        Input.SetAxis("Space", keys.Contains("space") ? 1 : 0);
        Input.SetAxis("Left click", keys.Contains("click") ? 1 : 0);
        foreach (string mouse in keys.Where(k => k.StartsWith("mouse=")))
        {
            // "mouse=400,600" gives pixel (400, 600), parsed with the dot as decimal mark; with
            // several mouse words the last wins.
            float[] xy = mouse.Substring(6).Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            Input.mousePosition = new Vector3(xy[0], xy[1], 0);
        }
    }

    static void Print(int frame)
    {
        Console.WriteLine($"frame {frame} health {GameObject.Find("Health").GetComponent<Text>().text} score {GameObject.Find("Score").GetComponent<Text>().text}");
        foreach (GameObject obj in Host.Live())
        {
            Vector3 position = obj.transform.position;
            SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
            // The material colour is the one that the hit flash changes.
            string colors = sprite == null ? "" : $" color {Rgba(sprite.color)} material {Rgba(sprite.material.color)}";
            Console.WriteLine(FormattableString.Invariant($"  {obj.name} [{obj.tag}] {position.x:0.00},{position.y:0.00} {obj.transform.rotation.eulerAngles.z:0}°{colors}"));
        }
    }

    static string Rgba(Color c) => FormattableString.Invariant($"({c.r:0.00},{c.g:0.00},{c.b:0.00},{c.a:0.00})");
}
