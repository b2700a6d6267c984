using System.Linq;
using UnityEngine;
using Xunit;

// The engine has one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's scene, generates the map and plays frames on it, aiming to the right.</summary>
public abstract class SceneTest
{
    protected readonly DungeonScene scene;
    protected Player hero => scene.Hero1;

    protected SceneTest()
    {
        UnityEngine.Random.InitState(7);
        scene = DungeonScene.Build();
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2, 0);
        Play(2);
    }

    protected static void Play(int frames, params KeyCode[] keys)
    {
        Input.Hold(keys);
        for (int i = 0; i < frames; i++)
            Engine.Frame(1f / 60);
    }

    /// <summary>Q hands control to hero 2, who has the bow.</summary>
    protected static void UseBow()
    {
        Play(1, KeyCode.Q);
        Play(1);
    }

    /// <summary>A copy of the prefab, placed beside the given hero, or hero 1.</summary>
    protected GameObject Put(GameObject prefab, float dx, float dy, Player by = null) =>
        Object.Instantiate(prefab, (by ?? hero).transform.position + new Vector3(dx, dy, 0), new Quaternion());

    protected static bool InScene(GameObject obj) => Object.FindObjectsOfType<BoxCollider2D>().Any(c => c.gameObject == obj);

    protected static int Count<T>() where T : Component => Object.FindObjectsOfType<T>().Length;

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 2);
        Assert.Equal(expected.y, actual.y, 2);
    }
}
