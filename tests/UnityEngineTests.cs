using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class UnityEngineTests
{
    class Recorder : MonoBehaviour
    {
        public static List<string> Log = new List<string>();
        public Recorder Other;
        public GameObject Child;
        public List<Transform> Parts = new List<Transform>();
        public int Value;

        void Awake() { Log.Add("Awake"); }
        void OnEnable() { Log.Add("OnEnable"); }
        void Start() { Log.Add("Start"); }
        void Update() { Log.Add("Update"); }
        void LateUpdate() { Log.Add("LateUpdate"); }
        void OnDisable() { Log.Add("OnDisable"); }
        void OnDestroy() { Log.Add("OnDestroy"); }

        public IEnumerator Outer()
        {
            Log.Add("outer " + Time.frameCount);
            yield return Inner();
            Log.Add("inner done " + Time.frameCount);
            yield return StartCoroutine("Wait", 0.5f);
            Log.Add("waited " + Time.frameCount);
        }

        IEnumerator Inner() { yield return null; yield return null; }

        IEnumerator Wait(float seconds) { yield return new WaitForSeconds(seconds); }
    }

    static Recorder Fresh()
    {
        EngineHost.Reset();
        Recorder.Log.Clear();
        var gameObject = new GameObject("holder");
        gameObject.SetActive(false);
        return gameObject.AddComponent<Recorder>();
    }

    [Fact]
    public void LifecycleRunsInUnityOrder()
    {
        var recorder = Fresh();
        Assert.Empty(Recorder.Log);                       // inactive: not awake yet
        recorder.gameObject.SetActive(true);
        EngineHost.Step();
        recorder.enabled = false;
        EngineHost.Step();
        recorder.enabled = true;
        Object.Destroy(recorder.gameObject);
        Assert.True(recorder);                            // destroyed only at the end of the frame
        EngineHost.Step();
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnEnable", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, Recorder.Log);
    }

    [Fact]
    public void CoroutinesWaitAndNest()
    {
        var recorder = Fresh();
        recorder.gameObject.SetActive(true);
        recorder.StartCoroutine(recorder.Outer());
        EngineHost.Run(40, 0.05f);                       // 0.5 s = 10 frames of 0.05 s
        Recorder.Log.RemoveAll(entry => !entry.Contains(" "));
        Assert.Equal(new[] { "outer 0", "inner done 2", "waited 12" }, Recorder.Log);

        recorder.InvokeRepeating("Start", 0.1f, 0.1f);
        Recorder.Log.Clear();
        EngineHost.Run(4, 0.05f);
        recorder.CancelInvoke();
        EngineHost.Run(4, 0.05f);
        Assert.Equal(2, Recorder.Log.FindAll(entry => entry == "Start").Count);
    }

    [Fact]
    public void InstantiateCopiesTreeAndRemapsReferences()
    {
        var recorder = Fresh();
        recorder.gameObject.SetActive(true);
        recorder.Child = new GameObject("child");
        recorder.Child.transform.parent = recorder.transform;
        recorder.Child.transform.localPosition = new Vector3(1, 2, 3);
        recorder.Other = recorder;
        recorder.Parts.Add(recorder.Child.transform);
        recorder.Value = 7;

        var copy = Object.Instantiate(recorder, new Vector3(10, 0, 0), Quaternion.identity);
        Assert.Equal("holder(Clone)", copy.name);
        Assert.Equal(7, copy.Value);
        Assert.Same(copy, copy.Other);
        Assert.Same(copy.transform.GetChild(0).gameObject, copy.Child);
        Assert.Same(copy.Child.transform, copy.Parts[0]);
        Assert.Equal(new Vector3(11, 2, 3), copy.Child.transform.position);
        Assert.Same(recorder.Child, recorder.transform.Find("child").gameObject);
        Assert.Equal(2, Recorder.Log.FindAll(entry => entry == "Awake").Count);
    }

    [Fact]
    public void DestroyedObjectsEqualNull()
    {
        var recorder = Fresh();
        var gameObject = recorder.gameObject;
        Object.DestroyImmediate(gameObject);
        Assert.True(gameObject == null);
        Assert.True(recorder == null);
        Assert.False(recorder);
        Assert.NotNull((object)recorder);
        Assert.Null(GameObject.Find("holder"));
    }

    [Fact]
    public void PlayerPrefsSurviveARestart()
    {
        var previous = EngineHost.DataFolder;
        var folder = Path.Combine(Path.GetTempPath(), "engine-prefs-" + System.Guid.NewGuid().ToString("N"));
        EngineHost.DataFolder = folder;
        PlayerPrefs.SetInt("level", 3);
        PlayerPrefs.SetString("name", "hero");
        EngineHost.Reset();
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Assert.Equal("hero", PlayerPrefs.GetString("name"));
        Assert.False(PlayerPrefs.HasKey("missing"));
        Assert.True(File.Exists(Path.Combine(folder, "PlayerPrefs.json")));
        EngineHost.DataFolder = previous;
        Directory.Delete(folder, true);
    }
}
