/*
 * Drives the scene that Program.Scene builds through Host.Frame, 1/60 s per frame, and checks the
 * behaviours by positions, angles, colours and the Health and Score texts. Most tests call Quiet,
 * and Spawn then places enemies copied from the spawner's private prefab fields, so Prefab and
 * Spawn need Quiet to have run first. Input set on the static Input class stays until a test
 * changes it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, as Unity's: the tests run one at a time, each in a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static GameObject Player => GameObject.Find("Player");
    static GameObject Sword => GameObject.Find("Sword");
    static string HealthText => GameObject.Find("Health").GetComponent<Text>().text;
    static string ScoreText => GameObject.Find("Score").GetComponent<Text>().text;

    // Runs frames of 1/60 s; false when the game quit on the way.
    static bool Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            if (!Host.Frame(1 / 60f))
                return false;
        return true;
    }

    static EnemySpawnScript spawner;

    // A new scene with its spawner stopped, so that only the test's enemies are about.
    static void Quiet()
    {
        Program.Scene();
        spawner = GameObject.Find("Spawner").GetComponent<EnemySpawnScript>();
        // Live skips an inactive object, so the spawner gets no Start or Update.
        spawner.gameObject.SetActive(false);
    }

    static GameObject Prefab(string field) => (GameObject)typeof(EnemySpawnScript).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spawner);

    static GameObject Spawn(string field, float x, float y, float angle) => Object.Instantiate(Prefab(field), new Vector3(x, y, 0), Quaternion.Euler(0, 0, angle));

    /// <summary>
    /// Its radius-0.5 circle sits on the player's, so a contact starts at the end of the next
    /// frame.
    /// </summary>
    static GameObject Touch(string tag)
    {
        GameObject other = new GameObject("Other") { tag = tag };
        other.AddComponent<Collider2D>();
        other.transform.position = Player.transform.position;
        return other;
    }

    [Fact]
    public void MovesWithWasdAtMoveSpeedAndFacesTheMouse()
    {
        Quiet();
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", -1);
        Input.mousePosition = new Vector3(800, 300, 0);
        // 30 frames at 4 units a second move 2 along each axis, with no slowing on the diagonal.
        Run(30);
        Assert.Equal(2, Player.transform.position.x, 2);
        Assert.Equal(-2, Player.transform.position.y, 2);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Run(120);
        // The mouse is right of the centre of the screen, where the camera has caught the player up.
        Assert.Equal(270, Player.transform.rotation.eulerAngles.z, 0);
        Input.mousePosition = new Vector3(400, 600, 0);
        Run(1);
        Assert.Equal(0, Player.transform.rotation.eulerAngles.z, 0);
    }

    [Fact]
    public void SpaceTeleportsOneUnitAlongTheMoveOncePerCooldownAndTheColourShowsWhenReady()
    {
        Quiet();
        Color ready = new Color(0.09f, 0.36f, 0.95f), waiting = new Color(0.24f, 0.46f, 0.95f);
        Input.SetAxis("Space", 1);
        Input.SetAxis("Vertical", 1);
        Run(1);
        Assert.Equal(1 + 4 / 60f, Player.transform.position.y, 3);
        Run(1);
        Assert.Equal(waiting, Player.GetComponent<SpriteRenderer>().color);
        Run(100);
        // 102 frames are 1.7 s, inside the 2 s cooldown, so only walking adds: 1 + 6.8.
        Assert.Equal(1 + 102 * 4 / 60f, Player.transform.position.y, 2);
        // At 122 frames, about 2.03 s, the cooldown has passed and a second teleport has come: 2 +
        // 8.13 ≈ 10.13.
        Run(20);
        Assert.Equal(ready, Player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(2 + 122 * 4 / 60f, Player.transform.position.y, 2);
    }

    [Fact]
    public void TouchingAnEnemyOrABulletTakesOneHealthOncePerContactAndFlashesWhite()
    {
        Quiet();
        Touch("Untagged");
        Run(2);
        Assert.Equal("3", HealthText);
        GameObject enemy = Touch("Enemy");
        Run(2);
        // Health goes from 3 to 2, with the player's and the sword's materials at alpha 0.33.
        Assert.Equal("2", HealthText);
        Assert.Equal(0.33f, Player.GetComponent<SpriteRenderer>().material.color.a);
        Assert.Equal(0.33f, Sword.GetComponent<SpriteRenderer>().material.color.a);
        // The overlap lasts through these 10 frames, but only its start counts, and the flash is
        // over by their end.
        Run(10);
        Assert.Equal(Color.white, Player.GetComponent<SpriteRenderer>().material.color);
        Assert.Equal("2", HealthText);
        enemy.transform.position = new Vector3(5, 5, 0);
        Run(1);
        // A frame apart ended the contact, so this starts a new one.
        enemy.transform.position = Player.transform.position;
        Run(1);
        Assert.Equal("1", HealthText);
        Touch("Enemy Bullet");
        Run(1);
        Assert.Equal("0", HealthText);
    }

    [Fact]
    public void DeathPausesTheGameCountsDownInRealSecondsThenQuits()
    {
        Quiet();
        Program.Set(Player.GetComponent<PlayerScript>(), ("health", 1));
        Run(1);
        Touch("Enemy");
        Run(2);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("10", HealthText);
        Input.SetAxis("Horizontal", 1);
        // 560 frames are about 9.3 real seconds. The count is at 1, there is no quit yet, and held
        // Horizontal has moved nothing since deltaTime is 0.
        Assert.True(Run(560));
        Assert.Equal("1", HealthText);
        Assert.Equal(0, Player.transform.position.x);
        Assert.False(Run(60));
    }

    [Fact]
    public void ClickPushesTheSwordOutItComesBackAndWaitsForTheCooldown()
    {
        Quiet();
        Input.mousePosition = new Vector3(400, 600, 0);
        Input.SetAxis("Left click", 1);
        Run(1);
        // 0.6 plus the 0.5 extend distance on the first frame.
        Assert.Equal(1.1f, Sword.transform.localPosition.y, 3);
        Run(13);
        Assert.Equal(0.6f, Sword.transform.localPosition.y, 3);
        Run(16);
        // 30 frames are the 0.5 s cooldown: the sword is still back though the click is held, and
        // two frames later it is out again.
        Assert.Equal(0.6f, Sword.transform.localPosition.y, 3);
        Run(2);
        Assert.Equal(1.1f, Sword.transform.localPosition.y, 3);
    }

    [Fact]
    public void ASwordHitOnAWeakspotScoresAndDestroysItsEnemyMeleeAndRangedAlike()
    {
        Quiet();
        Input.mousePosition = new Vector3(400, 600, 0);
        // This frame turns the player up, so the sword lies at (0, 0.6).
        Run(1);
        // Turned away from the player, so that the weakspot at its back is at the sword's tip.
        GameObject melee = Spawn("basicEnemy", 0, 1.4f, 0);
        // The weakspot at (0, 0.9) is 0.3 from the sword against radii 0.2 + 0.25, while the
        // enemy's body is 0.8 away against 0.2 + 0.5, so only the weakspot is hit.
        Run(1);
        Assert.Equal("1", ScoreText);
        // The enemy is destroyed at the end of that frame, with its weakspot child.
        Assert.True(melee == null);
        GameObject ranged = Spawn("rangedEnemy", 0, 1.4f, 0);
        Run(1);
        Assert.Equal("2", ScoreText);
        Assert.True(ranged == null);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy Weakspot"));
    }

    [Fact]
    public void AMeleeEnemyInRangeTurnsToThePlayerAndClosesInOutOfRangeItWanders()
    {
        Quiet();
        // The player is 34 degrees off its nose, inside its fov.
        GameObject near = Spawn("basicEnemy", 2, -3, 0);
        // (2, -3) is about 3.6 from the player, inside range 4; (20, 20) is far outside.
        GameObject far = Spawn("basicEnemy", 20, 20, 0);
        Run(120);
        Vector3 toPlayer = Player.transform.position - near.transform.position;
        // Atan2 measures from the x axis while angle 0 faces up, hence the 90 taken off.
        Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg - 90, near.transform.rotation.eulerAngles.z), -5, 5);
        Assert.True(Vector3.Distance(near.transform.position, Player.transform.position) < 3);
        Assert.NotEqual(0, far.transform.rotation.eulerAngles.z);
        Assert.True(Vector3.Distance(far.transform.position, new Vector3(20, 20, 0)) > 0.5f);
    }

    [Fact]
    public void ARangedEnemyInRangeFiresABulletEachReloadThatLeavesItAfterHalfASecond()
    {
        Quiet();
        // About 4.47 from the player, inside range 6.
        GameObject ranged = Spawn("rangedEnemy", 2, -4, 0);
        int frames = 0;
        // The && stops before frames++ once a bullet is found, so frames ends as the number of
        // frames run.
        while (GameObject.FindGameObjectsWithTag("Enemy Bullet").Length == 0 && frames++ < 200)
            Run(1);
        GameObject bullet = GameObject.FindGameObjectsWithTag("Enemy Bullet").Single();
        // A new bullet starts as a child of the enemy that fired it: still its child 29 frames
        // after appearing, and free by 31.
        Assert.True(bullet.transform.parent == ranged.transform);
        Run(29);
        Assert.True(bullet.transform.parent == ranged.transform);
        Run(2);
        Assert.True(bullet.transform.parent == null);
        // The next one comes a reload later.
        int again = 31;
        // again counts on from those 31 frames, so it ends as the gap to the next bullet, which
        // must match the first wait within two frames.
        while (GameObject.FindGameObjectsWithTag("Enemy Bullet").All(b => b == bullet) && again++ < 200)
            Run(1);
        Assert.InRange(again, frames - 2, frames + 2);
    }

    [Fact]
    public void ABulletWaitsItsCooldownFliesForwardAndGoesOnContactOrAfterTenSeconds()
    {
        Quiet();
        GameObject prefab = Prefab("rangedEnemy").GetComponent<EnemyRangedScript>().bullet;
        // At 90 degrees the bullet's forward, its local y axis, points along negative x.
        GameObject bullet = Object.Instantiate(prefab, new Vector3(5, 5, 0), Quaternion.Euler(0, 0, 90));
        Run(15);
        Assert.Equal(5, bullet.transform.position.x, 3);
        // 15 more frames at 5 units a second carry it 1.25 to about 3.75.
        Run(15);
        Assert.True(bullet.transform.position.x < 4);
        Assert.Equal(5, bullet.transform.position.y, 3);
        // At 590 frames, about 9.83 s, it remains; at 610, about 10.17 s, it is gone.
        Run(560);
        Assert.False(bullet == null);
        Run(20);
        Assert.True(bullet == null);
        GameObject hit = Object.Instantiate(prefab, new Vector3(5, 5, 0), Quaternion.Euler(0, 0, 90));
        new GameObject("Wall").AddComponent<Collider2D>().transform.position = new Vector3(5, 5, 0);
        Run(1);
        Assert.True(hit == null);
    }

    [Fact]
    public void TheSpawnerMovesNearThePlayerEachSecondAndSpawnsUpToMaxEnemiesWhichGrows()
    {
        Program.Scene();
        // The player doesn't get hurt here, so that the game doesn't pause.
        Player.GetComponent<Collider2D>().enabled = false;
        Transform spawnPoint = GameObject.Find("Spawner").transform;
        for (int second = 0; second < 5; second++)
        {
            Vector3 before = spawnPoint.position;
            Run(60);
            Assert.NotEqual(before, spawnPoint.position);
            // Every second the spawner has moved to 4 to 7 units from the player, within the
            // bounds.
            Assert.InRange(Vector3.Distance(spawnPoint.position, Player.transform.position), 4, 7);
            Assert.InRange(spawnPoint.position.x, -8, 8);
            Assert.InRange(spawnPoint.position.y, -6, 6);
        }
        // One enemy after 5 s, three at 30 s and four at 40 s.
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        Run(60 * 25);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Run(60 * 10);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }

    [Fact]
    public void TheCameraFollowsThePlayerSmoothlyAtZMinusTen()
    {
        Quiet();
        Player.transform.position = new Vector3(6, 0, 0);
        Run(1);
        Transform camera = GameObject.Find("Main Camera").transform;
        // One frame closes a sixth of the 6-unit gap.
        Assert.Equal(1, camera.position.x, 3);
        Assert.Equal(-10, camera.position.z);
        Run(120);
        Assert.Equal(6, camera.position.x, 2);
        Assert.Equal(-10, camera.position.z);
    }
}
