/*
 * Checks that the anchor manager puts its plane prefab only on the first plane the host reports:
 * an AR scene with a main-tagged camera starts, the prefab is set, and two planes follow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.XR.iOS;
using UnityStub;
using Xunit;

public class ARKitTests : Harness
{
    [Fact]
    public void TheAnchorManagerPutsItsPrefabOnTheFirstPlaneFoundOnly()
    {
        Scene("AR", "new Camera Camera", "set Camera Camera.tag MainCamera");
        Host.Start("AR");
        NewUnityARAnchorManager.Instance.SetPlanePrefab(new GameObject("Marker"));
        Host.Execute("plane floor 1 -1.5 2 2 4");
        Host.Execute("plane table 0 -0.5 1");
        GameObject[] markers = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Marker(Clone)").Select(t => t.gameObject).ToArray();
        Assert.Single(markers);
        // The single clone sits at 1, -1.5, 2, the numbers given after the floor plane's name.
        Assert.True(markers[0].transform.position == new Vector3(1, -1.5f, 2));
        Assert.Empty(Host.Exceptions);
    }
}
