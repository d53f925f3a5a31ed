using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PluginsTests
{
    class Clickable : MonoBehaviour
    {
        public List<string> Log = new List<string>();
        void OnPress(bool isPressed) { Log.Add("press " + isPressed); }
        void OnClick() { Log.Add("click"); }
        public void Clicked() { Log.Add("button"); }
    }

    [Fact]
    public void ClickReachesOnClickListenerAndButton()
    {
        EngineHost.Reset();
        var go = new GameObject("button");
        go.AddComponent<BoxCollider>();
        var target = go.AddComponent<Clickable>();
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, "Clicked"));
        UIEventListener.Get(go).onClick += clicked => target.Log.Add("listener " + clicked.name);
        UICamera.Click(go);
        Assert.Equal(new[] { "press True", "press False", "click", "button", "listener button" }, target.Log);
        Assert.Same(go, UICamera.selectedObject);
    }

    [Fact]
    public void TweensEndAtTargetAndCallBack()
    {
        EngineHost.Reset();
        var go = new GameObject("moving");
        int done = 0;
        LeanTween.moveLocal(go, new Vector3(10f, 5f, 0f), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => done++);
        EngineHost.Run(20);
        Assert.Equal(0, done);
        EngineHost.Run(20);
        Assert.Equal(1, done);
        Assert.Equal(new Vector3(10f, 5f, 0f), go.transform.localPosition);
        Assert.False(LeanTween.isTweening(go));
    }

    [Fact]
    public void GridRepositionPlacesActiveChildrenInCells()
    {
        EngineHost.Reset();
        var grid = new GameObject("grid").AddComponent<UIGrid>();
        grid.cellWidth = 100f; grid.cellHeight = 50f; grid.maxPerLine = 2;
        var children = new List<Transform>();
        foreach (var name in new[] { "a", "b", "hidden", "c" })
        {
            var child = new GameObject(name).transform;
            child.parent = grid.transform;
            children.Add(child);
        }
        children[2].gameObject.SetActive(false);
        grid.Reposition();
        Assert.Equal(new Vector3(0f, 0f, 0f), children[0].localPosition);
        Assert.Equal(new Vector3(100f, 0f, 0f), children[1].localPosition);
        Assert.Equal(new Vector3(0f, -50f, 0f), children[3].localPosition);
    }

    [Fact]
    public void SpineCompleteFiresWhenTheAnimationEnds()
    {
        EngineHost.Reset();
        var folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "hero.json"), "{\"animations\":{\"Attack\":{\"bones\":{\"arm\":{\"rotate\":[{\"time\":0},{\"time\":0.5,\"angle\":30}]}}}}}");
        EngineHost.ResourcesFolder = folder;
        var asset = new SkeletonDataAsset();
        asset.skeletonJSON = Resources.Load<TextAsset>("hero");
        EngineHost.ResourcesFolder = null;
        var go = new GameObject("hero");
        go.SetActive(false);
        var spine = go.AddComponent<SkeletonAnimation>();
        spine.skeletonDataAsset = asset;
        go.SetActive(true);
        int completed = 0;
        spine.state.SetAnimation(1, "Attack", false).Complete += (state, track, loops) => completed++;
        Assert.Equal(0.5f, spine.skeleton.data.FindAnimation("Attack").Duration);
        EngineHost.Run(25);
        Assert.Equal(0, completed);
        EngineHost.Run(10);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void MiniJsonRoundTripsNestedObjects()
    {
        const string json = "{\"name\":\"hero\",\"level\":12,\"speed\":1.5,\"tags\":[\"a\",{\"deep\":true}],\"none\":null}";
        var parsed = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(json);
        Assert.Equal(12L, parsed["level"]);
        Assert.Equal(1.5, parsed["speed"]);
        Assert.Equal(true, ((Dictionary<string, object>)((List<object>)parsed["tags"])[1])["deep"]);
        Assert.Equal(json, Facebook.MiniJSON.Json.Serialize(parsed));
        Assert.Null(Facebook.MiniJSON.Json.Deserialize("{broken"));
    }
}
