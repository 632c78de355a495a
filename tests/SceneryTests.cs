/*
 * Runs one one-player game and checks the scenery around the player: the camera's lead and shake,
 * the player position passed to two materials, and the animated barriers, bobbing pickups and
 * varied trees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : Harness
{
    [Fact]
    public void CameraLeadsAndShakesHalosFollowAndPickupsBarriersAndPropsMove()
    {
        OnePlayer();
        GameObject player = Find("Player");
        Transform camera = Find("Main Camera").transform;
        Run(30);
        Assert.Equal(player.transform.position.x + 5, camera.position.x, 3);
        Assert.Equal(0, camera.position.y);
        Key(KeyCode.S);
        Run();
        Assert.NotEqual(0, camera.position.y);
        // The slide shake has stopped 40 steps later; a jump keeps the camera still for its first
        // 10 steps and shakes it within the next 30.
        Run(40);
        Assert.Equal(0, camera.position.y);
        Key(KeyCode.W);
        Run(10);
        Assert.Equal(0, camera.position.y);
        RunUntil(() => camera.position.y != 0, 30);
        Assert.Equal(player.transform.position.x + 5, camera.position.x, 3);

        Material transparency = Get<SpriteRenderer>("Transparency").sharedMaterial;
        Assert.Equal(player.transform.position.x, transparency.GetVector("_PlayerPosition").x, 3);
        Vector4 viewport = Get<SpriteRenderer>("HaloLight").sharedMaterial.GetVector("_PlayerPosition");
        // The expected value is 0.5 - 5/17.78, about 0.22, checked to one decimal place.
        Assert.Equal(0.5f - 5f / (2 * 5 * 16f / 9), viewport.x, 1);

        Assert.Contains(EngineHost.Live(), go => go.GetComponent<HighBarrierAnimate>() != null && go.GetComponent<Animator>().GetBool("WinkTrigger"));
        GameObject coin = EngineHost.Live().First(go => go.GetComponent<ShinyReward>() != null && go.transform.position.x > 60);
        float y = coin.transform.position.y;
        Run(10);
        Assert.InRange(coin.transform.position.y - y, -0.4f, 0.4f);
        Assert.NotEqual(y, coin.transform.position.y);

        var trees = EngineHost.Live().Where(go => go.name == "tree(Clone)").ToList();
        // Some trees sit off multiples of 6 and some have a scale other than 1, while every tilt
        // stays within 10 degrees.
        Assert.Contains(trees, t => t.transform.position.x % 6 != 0);
        Assert.All(trees, t => Assert.InRange(t.transform.rotation.eulerAngles.z, -10, 10));
        Assert.Contains(trees, t => t.transform.localScale.x != 1);
    }
}
