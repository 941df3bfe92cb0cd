/*
 * Runs the bottle game end to end. xUnit builds a new LevelTests for each test, and its
 * constructor rebuilds the level through Program.Build and caches the bottle with its
 * PlayerController and Rigidbody2D. Each test then feeds input lines through Program.Play and
 * checks velocities, positions, rotation, state flags and Time.timeScale. TurnUpsideDownInTheAir
 * is a shared opening that the squirt and cloud tests reuse.
 */
using System;
using UnityEngine;
using Xunit;

// The stand-in's state is static: one level at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's level and plays lines of input through its frames.
public class LevelTests
{
    readonly GameObject bottle;
    readonly PlayerController player;
    readonly Rigidbody2D rb;

    /// <summary>
    /// This runs before every Fact. The closing Play("1") plays one line that names no input before
    /// the test's own lines.
    /// </summary>
    public LevelTests()
    {
        Program.Build();
        bottle = GameObject.Find("Bottle");
        player = bottle.GetComponent<PlayerController>();
        rb = bottle.GetComponent<Rigidbody2D>();
        Play("1");
    }

    static void Play(string line)
    {
        Program.Play(line);
    }

    // Fills the bottle, jumps, and spins it in the air until it is turned near 180 degrees.
    void TurnUpsideDownInTheAir()
    {
        Play("Fire1");
        Play("10 Jump");
        Play("Fire2");
        Play("52");
        // The squirt tests that follow expect NavVector.y near -1 and an upward push after this.
        Assert.InRange(bottle.transform.eulerAngles.z, 170, 190);
    }

    [Fact]
    public void HorizontalWalksAndRunMultipliesTheSpeed()
    {
        Play("25 Horizontal");
        // The ranges allow for velocity just under 5 and a position near 2.5. Run then doubles the
        // speed to about 10, with the sign taken from Horizontal=-1.
        Assert.InRange(rb.velocity.x, 4.9f, 5);
        Assert.InRange(bottle.transform.position.x, 2.4f, 2.6f);
        Play("Horizontal=-1 Run");
        Assert.InRange(rb.velocity.x, -10, -9.9f);
    }

    [Fact]
    public void JumpLeavesTheGroundOnceIsCutOnReleaseAndStopsAtJumpHight()
    {
        float top = 0;
        for (int i = 0; i < 40; i++)
        {
            Play("Jump");
            top = Math.Max(top, bottle.transform.position.y);
        }
        // top is the highest y seen over 40 lines with Jump held, and this range is the jump
        // height the name refers to.
        Assert.InRange(top, 3.5f, 3.6f);

        Play("60");
        Play("Jump");
        // A fresh Jump press must give an upward velocity between 7.7 and 8 and leave the ground.
        Assert.InRange(rb.velocity.y, 7.7f, 8);
        Assert.False(player.isGrounded);
        Play("4 Jump");
        float held = rb.velocity.y;
        // held is the velocity while Jump is still down. Releasing for one line must at least
        // halve it, and pressing Jump again in the air must not raise it.
        Play("1");
        Assert.InRange(rb.velocity.y, 0, held / 2);
        Play("Jump");
        Assert.InRange(rb.velocity.y, 0, held / 2);
    }

    [Fact]
    public void Fire1TogglesTheFillOncePerPress()
    {
        SpriteRenderer fill = GameObject.Find("Fill").GetComponent<SpriteRenderer>();
        Play("10 Fire1");
        Assert.True(player.isFull);
        // sortingOrder marks the fill: 2 while full and 0 while empty.
        Assert.Equal(2, fill.sortingOrder);
        // An empty line between the presses releases Fire1, so the second Fire1 counts as a new
        // press.
        Play("1");
        Play("Fire1");
        Assert.False(player.isFull);
        Assert.Equal(0, fill.sortingOrder);
    }

    [Fact]
    public void Fire2SpinsTheBottleInSlowMotionOnlyInTheAir()
    {
        // On the ground, Fire2 leaves the state Normal.
        Play("Fire2");
        Play("1");
        Assert.Equal(PlayerController.BottleState.Normal, player.bottleState);
        Play("10 Jump");
        Play("Fire2");
        Play("10");
        Assert.Equal(PlayerController.BottleState.Rotate, player.bottleState);
        // While spinning, time runs at 0.1, vertical velocity is held at 0 and the bottle has
        // turned between 30 and 90 degrees.
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(0, rb.velocity.y);
        Assert.InRange(bottle.transform.eulerAngles.z, 30, 90);
        // Horizontal input ends the spin and restores timeScale to 1.
        Play("Horizontal");
        Assert.Equal(PlayerController.BottleState.Normal, player.bottleState);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Fire3SquirtsAFullBottleAwayFromItsNeck()
    {
        // The bottle starts empty, since one Fire1 press fills it, so this Fire3 does not squirt.
        Play("Fire3");
        Assert.False(player.isSquirting);
        Play("20 Horizontal");
        TurnUpsideDownInTheAir();
        Play("Fire3");
        Assert.Equal(PlayerController.BottleState.Squirt, player.bottleState);
        Assert.False(player.isFull);
        // While squirting, gravity is off, the bottle is emptied and the push points away from the
        // downturned neck.
        Assert.Equal(0, rb.gravityScale);
        Assert.InRange(player.NavVector.y, -1, -0.99f);
        Play("20");
        // After 20 lines the push has lifted the bottle to between 10 and 15 upward. Six lines
        // later the squirt is over.
        Assert.InRange(rb.velocity.y, 10, 15);
        Play("6");
        Assert.False(player.isSquirting);
        Assert.Equal(PlayerController.BottleState.Normal, player.bottleState);
    }

    [Fact]
    public void PoolSinksAFullBottleLiftsAnEmptiedOneAndRefillsItOnLeaving()
    {
        BuoyancyEffector2D water = GameObject.Find("Pool").GetComponent<BuoyancyEffector2D>();
        Play("Fire1");
        Play("25 Horizontal Jump");
        Play("50");
        Assert.True(player.isInWater);
        // The pool's density follows the bottle's fill. Full on entry gives 0, so the bottle rests
        // at y 0.5. Emptied inside gives 2, which lifts it above 1. Re-entering empty gives 1.
        // Leaving the pool refills the bottle.
        Assert.Equal(0, water.density);
        Assert.Equal(0.5f, bottle.transform.position.y, 0.01f);
        Play("Fire1");
        Play("20");
        Assert.Equal(2, water.density);
        Assert.True(bottle.transform.position.y > 1);
        Play("40 Horizontal");
        Assert.False(player.isInWater);
        Assert.True(player.isFull);

        Play("Fire1");
        Play("40 Horizontal=-1");
        Assert.True(player.isInWater);
        Assert.Equal(1, water.density);
    }

    [Fact]
    public void FishChaseTheBottleInThePoolAndStopWhenItLeaves()
    {
        Play("60 Horizontal");
        // After walking right the bottle is in the pool, and the pool lists two fish.
        Collider2D[] fish = GameObject.Find("Pool").GetComponent<Pool>().fish.ToArray();
        Assert.Equal(2, fish.Length);
        Vector2 before = fish[0].transform.position;
        Play("1");
        Vector2 after = fish[0].transform.position;
        Vector2 step = after - before;
        // One line moves the first fish by 0.02.
        Assert.Equal(0.02f, (float)Math.Sqrt(step.x * step.x + step.y * step.y), 0.001f);
        Play("200");
        // After 200 lines, fish 0 has matched the bottle's x and fish 1 its y.
        Assert.Equal(bottle.transform.position.x, fish[0].transform.position.x, 0.001f);
        Assert.Equal(bottle.transform.position.y, fish[1].transform.position.y, 0.001f);
        Play("60 Horizontal=-1");
        Assert.False(player.isInWater);
        after = fish[1].transform.position;
        Play("10");
        // Once the bottle has left, fish 1 no longer moves.
        Assert.Equal(after.x, fish[1].transform.position.x);
    }

    [Fact]
    public void CloudCarriesASquirtingBottleAndGivesBackItsVelocity()
    {
        WaterCloud cloud = GameObject.Find("Cloud").GetComponent<WaterCloud>();
        TurnUpsideDownInTheAir();
        Play("Fire3");
        Play("40");
        // 40 lines after Fire3 the squirt has reached the cloud, which holds the bottle at an
        // upward velocity of 3 with gravity off.
        Assert.Equal(PlayerController.BottleState.InCloud, player.bottleState);
        Assert.Equal(0, rb.gravityScale);
        Assert.Equal(3, rb.velocity.y, 0.01f);
        while (player.isInCloud)
        {
            Play("1");
        }
        // On leaving the cloud, the bottle is full again and gets back exactly the vertical
        // velocity it had on entry.
        Assert.True(player.isFull);
        Assert.Equal(cloud.enteredVel.y, rb.velocity.y);

        // Falling back through it, the bottle is not squirting: the cloud lets it pass.
        while (bottle.transform.position.y > 0.51f)
        {
            Play("1");
            Assert.False(player.isInCloud);
        }
    }

    [Fact]
    public void SwingCarriesTheBottleThatLandsOnItsPlatform()
    {
        Transform pivot = GameObject.Find("Swing pivot").transform;
        Transform platform = GameObject.Find("Platform").transform;
        Play("20 Horizontal=-1");
        // The +180, %360, -180 maps an angle in [0, 360) to [-180, 180), so 350 becomes -10. The
        // pivot swings by 30·sin(Time.time) degrees, while the platform stays level.
        Assert.Equal(30 * Math.Sin(Time.time), (pivot.eulerAngles.z + 180) % 360 - 180, 0.01);
        Assert.Equal(0, (platform.eulerAngles.z + 180) % 360 - 180, 0.01);
        Play("25 Horizontal=-0.5 Jump");
        Play("50");
        Assert.Same(platform, bottle.transform.parent);
        float x = bottle.transform.position.x;
        Play("50");
        // The bottle moves while its own x velocity is 0, so the platform it is parented to is
        // carrying it.
        Assert.NotEqual(x, bottle.transform.position.x);
        Assert.Equal(0, rb.velocity.x);

        // Another body touches the platform from below and leaves while the bottle rides.
        GameObject ball = new GameObject("Ball");
        ball.AddComponent<Collider2D>();
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        ball.transform.position = (Vector2)platform.position - new Vector2(0, 0.5f);
        Play("1");
        // Moving the ball far away ends its contact with the platform.
        ball.transform.position = new Vector2(20, 20);
        Play("1");
        Play("20 Jump Horizontal");
        // Jumping off clears the parent and leaves localScale at (0.5, 1, 1).
        Assert.Null(bottle.transform.parent);
        Assert.Equal(new Vector3(0.5f, 1, 1), bottle.transform.localScale);
    }
}
