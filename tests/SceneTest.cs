using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene; most build the example's level and add their own parts.
public abstract class SceneTest : IDisposable
{
    protected GameObject player;

    protected SceneTest() { SceneRunner.Clear(); }

    public void Dispose() { SceneRunner.Clear(); }

    // The example's level, after its first frame.
    protected void BuildLevel()
    {
        Level.Build();
        player = Level.Player;
        SceneRunner.Step();
    }

    protected static GameObject Obj(string name, Vector3 at, string tag = null, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = at;
        return go;
    }

    // An object with a box collider of the given size.
    protected static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = false, string tag = null, GameObject parent = null)
    {
        GameObject go = Obj(name, at, tag, parent);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // Holds a button through the given frames, then lets it go.
    protected static void Hold(string button, int frames)
    {
        SceneRunner.SetButton(button, true);
        SceneRunner.Step(frames);
        SceneRunner.SetButton(button, false);
    }
}
