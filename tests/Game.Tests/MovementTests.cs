using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the stage's movement rests on: moves reaching their target, jumps and landings on
/// platforms, walls, damage and death, and the soldier's chase, each through the game's own
/// entities on a stage.
/// </summary>
public class MovementTests : StageBuilder
{
    private Soldier WaitForSoldier()
    {
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Soldier>() != null, 3f), Log);
        return Object.FindObjectOfType<Soldier>();
    }

    /// <summary>A box of the area with the platform tag and layer, solid on the given sides.</summary>
    private GameObject AddBlock(string name, Vector2 center, Vector2 size, CollisionSide sides)
    {
        GameObject block = AddPlatform(name, new Vector2(center.x, center.y + 0.5f), size.x);
        block.transform.position = new Vector3(center.x, center.y, 0f);
        block.GetComponent<BoxCollider2D>().size = size;
        block.GetComponent<CollidableObject>().CollisionSide = sides;
        return block;
    }

    /// <summary>
    /// A patrolling Wolf walks half its band (PatrolWidth 4) to the left, plays its search pose
    /// there (the "Search" clip), turns and walks the whole band to the right end, each walk a
    /// MoveHelper move whose end calls the patrol back.
    /// </summary>
    [Fact]
    public void PatrollingSoldierWalksToEachEndOfItsBandAndTurnsThere()
    {
        OpenStage(() =>
        {
            Animator animator = SingletonScriptableObject<PrefabFactory>.Instance.GetEnemy(EnemyType.Wolf).GetComponentInChildren<Animator>(true);
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = new[] { new AnimationClip { name = "Search", length = 0.5f } },
            };
            AddSoldier(15f, idle: false);
        });
        Soldier soldier = WaitForSoldier();

        var turns = new List<float>();
        HDirection moving = HDirection.Left;
        for (float time = 0f; time < 6f; time += Time.deltaTime)
        {
            Engine.Step();
            Assert.InRange(soldier.transform.position.x, 13f - 0.01f, 17f + 0.01f);
            if (soldier.Direction != moving)
            {
                turns.Add(soldier.transform.position.x);
                moving = soldier.Direction;
            }
        }

        Assert.Equal(2, turns.Count);
        Assert.Equal(13f, turns[0], 2);
        Assert.Equal(17f, turns[1], 2);
        AssertNoExceptions();
    }

    /// <summary>
    /// A step down and right that ends past a box's top-left corner is a landing only if the mover
    /// was still above the top when it came over the box's left side, else a side hit: the
    /// soldiers' check (ColliderHelper) and the bomb's (CollisionHandler2) agree.
    /// </summary>
    [Fact]
    public void ACornerStepLandsOnlyIfItCameOverTheSideAboveTheTop()
    {
        GameObject box = new GameObject("Box", typeof(BoxCollider2D), typeof(CollidableObject));
        box.transform.position = new Vector3(15f, 15f, 0f);
        box.GetComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
        Collider2D boxCollider = box.GetComponent<BoxCollider2D>();

        // The mover's bottom-right corner after the step: it was at y 20.05 over x 10 in the
        // first step, at y 19.75 in the second.
        var steps = new[] { (new Vector2(10.05f, 19.9f), new Vector2(0.1f, -0.3f), true), (new Vector2(11f, 18.5f), new Vector2(2f, -2.5f), false) };
        foreach ((Vector2 corner, Vector2 step, bool lands) in steps)
        {
            BoxCollider2D mover = new GameObject("Mover").AddComponent<BoxCollider2D>();
            mover.size = new Vector2(2f, 2f);
            mover.transform.position = new Vector3(corner.x - 1f, corner.y + 1f, 0f);
            Assert.Equal(lands, mover.IsCollideBottom(boxCollider, step.x, step.y));

            CollisionHandler2 handler = new CollisionHandler2(mover) { CollisionListener = new PhysicsMovement2() };
            float deltaX = step.x, deltaY = step.y;
            handler.FixPosition(ref deltaX, ref deltaY);
            handler.OnTriggerEnter(boxCollider);
            deltaX = 1f;
            deltaY = -1f;
            handler.FixPosition(ref deltaX, ref deltaY);
            Assert.Equal(lands ? new Vector2(1f, 0f) : new Vector2(0f, -1f), new Vector2(deltaX, deltaY));
        }
    }

    /// <summary>
    /// Running right into a wall (a box solid on every side) stops the player with its body
    /// against the wall's face; running left goes free again.
    /// </summary>
    [Fact]
    public void WallStopsTheRunningPlayerAgainstItsFace()
    {
        GameObject wall = null;
        OpenStage(() => wall = AddBlock("Wall", new Vector2(4f, 1.5f), new Vector2(1f, 3f), CollisionSide.All));

        float face = wall.GetComponent<Collider2D>().bounds.min.x;
        Input.SetKey(KeyCode.D, true);
        Assert.True(Engine.RunUntil(() => Player.Collider.bounds.max.x > face - 0.05f, 5f));
        Engine.RunFor(0.5f);
        Input.SetKey(KeyCode.D, false);
        Assert.Equal(face, Player.Collider.bounds.max.x, 2);
        Assert.Equal(GroundTop, Player.transform.position.y, 2);

        Input.SetKey(KeyCode.A, true);
        Engine.RunFor(0.5f);
        Input.SetKey(KeyCode.A, false);
        Assert.True(Player.Collider.bounds.max.x < face - 1f);
        AssertNoExceptions();
    }

    /// <summary>
    /// A jump from under a one-way ledge goes up through it, tops out at the configured jump
    /// height and lands on the ledge on the way down; running off the ledge's end makes the player
    /// fall and land on the ground.
    /// </summary>
    [Fact]
    public void JumpPassesUpThroughAOneWayLedgeLandsOnItAndRunningOffItsEndFalls()
    {
        GameObject ledge = null;
        OpenStage(() => ledge = AddBlock("Ledge", new Vector2(1f, 1.8f), new Vector2(4f, 0.3f), CollisionSide.Top));
        Collider2D ground = Player.Platform;
        float top = ledge.GetComponent<Collider2D>().bounds.max.y;

        Input.SetKey(KeyCode.Space, true);
        Engine.Step();
        Input.SetKey(KeyCode.Space, false);
        Assert.True(Engine.RunUntil(() => !Player.IsGround, 1f));
        float peak = GroundTop;
        Assert.True(Engine.RunUntil(() =>
        {
            peak = Mathf.Max(peak, Player.transform.position.y);
            return Player.IsGround;
        }, 3f));
        Assert.Equal(SingletonScriptableObject<PlayerConfig>.Instance.JumpHeight, peak - GroundTop, 1);
        Assert.Same(ledge.GetComponent<Collider2D>(), Player.Platform);
        Assert.Equal(top, Player.transform.position.y, 2);

        Input.SetKey(KeyCode.D, true);
        Assert.True(Engine.RunUntil(() => !Player.IsGround, 3f));
        Assert.True(Player.Collider.bounds.min.x >= ledge.GetComponent<Collider2D>().bounds.max.x - 0.1f);
        Input.SetKey(KeyCode.D, false);
        Assert.True(Engine.RunUntil(() => Player.IsGround, 3f));
        Assert.Same(ground, Player.Platform);
        Assert.Equal(GroundTop, Player.transform.position.y, 2);
        AssertNoExceptions();
    }

    /// <summary>
    /// Hits take the player's HP down by their damage; the hit that empties it kills the player
    /// (PlayerDied), and a dead player takes no more hits.
    /// </summary>
    [Fact]
    public void HitsTakeHpDownAndTheHitThatEmptiesItKillsThePlayer()
    {
        OpenStage(() => AddSoldier(25f));
        Soldier soldier = WaitForSoldier();
        Player died = null;
        Messenger.AddListener<Player>(EventID.PlayerDied, player => died = player);
        int hp = Player.Hp;

        Assert.True(Player.OnDamaged(soldier, 10, 0, HDirection.Left));
        Assert.Equal(hp - 10, Player.Hp);
        Assert.False(Player.Died);
        Engine.RunFor(2f);

        Assert.True(Player.OnDamaged(soldier, hp, 0, HDirection.Left));
        Assert.Equal(0, Player.Hp);
        Assert.True(Player.Died);
        Assert.Same(Player, died);
        Assert.False(Player.OnDamaged(soldier, 1, 0, HDirection.Left));
        AssertNoExceptions();
    }

    /// <summary>
    /// A soldier's entrance runs its steps in order over frames: the appear effect, 0.15 s later
    /// a stand-in figure of the enemy (no Soldier on it), 0.5 s later the figure goes and the
    /// soldier itself is spawned at the spawner.
    /// </summary>
    [Fact]
    public void SoldierEntranceShowsEffectThenFigureThenSpawnsTheSoldier()
    {
        EnemySpawner spawner = null;
        OpenStage(() =>
        {
            spawner = AddSoldier(6f);
            SetField(spawner, "_delayTime", 1f);
        });
        Assert.Null(GameObject.Find("_enemyAppear(Clone)"));

        Assert.True(Engine.RunUntil(() => GameObject.Find("_enemyAppear(Clone)") != null, 2f));
        float effectTime = Time.time;
        Assert.True(Engine.RunUntil(() => GameObject.Find("Wolf(Clone)") != null, 1f));
        float figureTime = Time.time;
        GameObject figure = GameObject.Find("Wolf(Clone)");
        Assert.Null(figure.GetComponent<Soldier>());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Soldier>() != null, 1f));
        float spawnTime = Time.time;

        Assert.Equal(0.15f, figureTime - effectTime, 1);
        Assert.Equal(0.5f, spawnTime - figureTime, 1);
        Engine.Step();
        Assert.True(figure == null);
        Assert.Equal(6f, Object.FindObjectOfType<Soldier>().transform.position.x, 2);
        AssertNoExceptions();
    }

    /// <summary>
    /// The fault seen with a Wolf at x = 9: it chase-jumps at the player standing on a ledge out
    /// of its reach and comes down on the ground it left; the player then drops off the ledge past
    /// it. The Wolf must land, run back to the player, stop in attack range and hit it, not go on
    /// sliding away.
    /// </summary>
    [Fact]
    public void ChasingSoldierStopsInAttackRangeAndAttacks()
    {
        OpenStage(() =>
        {
            AddPlatform("Ledge", new Vector2(5.5f, 2f), 6f);
            AddSoldier(9f);
        });
        int hp = Player.Hp;

        Input.SetKey(KeyCode.D, true);
        Engine.Run(20);
        Input.SetKey(KeyCode.Space, true);
        Engine.Step();
        Input.SetKey(KeyCode.Space, false);
        Assert.True(Engine.RunUntil(() => Player.transform.position.x > 10.5f, 5f));
        Input.SetKey(KeyCode.D, false);

        Soldier soldier = Object.FindObjectOfType<Soldier>();
        Assert.True(Engine.RunUntil(() => Player.Hp < hp, 5f), "x = " + soldier.transform.position.x);
        float gap = Player.transform.position.x - soldier.transform.position.x;
        Assert.InRange(gap, 0f, soldier.AttackRange.GetRight(soldier.transform) - soldier.transform.position.x + Player.Collider.bounds.extents.x + 0.1f);
        AssertNoExceptions();
    }
}
