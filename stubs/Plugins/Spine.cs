// Stand-in for the Spine runtime (spine-unity with its NGUI widget): SkeletonAnimation, SkeletonDataAsset and Spine.AnimationState/TrackEntry/Skeleton/Bone/Slot;
// animations by name with loop flag and duration (read from the skeleton JSON when one is given), Complete fired as frames pass, nothing drawn.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }
        public float duration { get { return Duration; } }

        internal Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    class BoneData
    {
        public string Name;
        public BoneData Parent;
        public float X, Y, Rotation, ScaleX = 1f, ScaleY = 1f;
    }

    class SlotData
    {
        public string Name;
        public string AttachmentName;
        public float R = 1f, G = 1f, B = 1f, A = 1f;
    }

    public class SkeletonData
    {
        internal List<BoneData> Bones = new List<BoneData>();
        internal List<SlotData> Slots = new List<SlotData>();
        internal List<Animation> Animations = new List<Animation>();

        internal bool read;

        // Without the skeleton's JSON every name is known, as an animation that lasts no time.
        public Animation FindAnimation(string animationName)
        {
            var found = Animations.Find(animation => animation.Name == animationName);
            if (found != null || read) return found;
            found = new Animation(animationName, 0f);
            Animations.Add(found);
            return found;
        }

        // The bones, slots and animations of a Spine skeleton JSON; an animation lasts until its last key.
        internal static SkeletonData FromJson(string json)
        {
            var data = new SkeletonData();
            if (string.IsNullOrEmpty(json)) return data;
            data.read = true;
            var root = JObject.Parse(json);
            foreach (JObject bone in (root["bones"] as JArray) ?? new JArray())
            {
                string parent = (string)bone["parent"];
                data.Bones.Add(new BoneData
                {
                    Name = (string)bone["name"],
                    Parent = parent == null ? null : data.Bones.Find(found => found.Name == parent),
                    X = (float?)bone["x"] ?? 0f, Y = (float?)bone["y"] ?? 0f, Rotation = (float?)bone["rotation"] ?? 0f,
                    ScaleX = (float?)bone["scaleX"] ?? 1f, ScaleY = (float?)bone["scaleY"] ?? 1f,
                });
            }
            foreach (JObject slot in (root["slots"] as JArray) ?? new JArray())
            {
                var slotData = new SlotData { Name = (string)slot["name"], AttachmentName = (string)slot["attachment"] };
                var color = (string)slot["color"];
                if (color != null && color.Length == 8)
                {
                    slotData.R = Convert.ToInt32(color.Substring(0, 2), 16) / 255f;
                    slotData.G = Convert.ToInt32(color.Substring(2, 2), 16) / 255f;
                    slotData.B = Convert.ToInt32(color.Substring(4, 2), 16) / 255f;
                    slotData.A = Convert.ToInt32(color.Substring(6, 2), 16) / 255f;
                }
                data.Slots.Add(slotData);
            }
            foreach (var animation in ((root["animations"] as JObject) ?? new JObject()).Properties())
            {
                float end = 0f;
                foreach (var time in animation.Value.SelectTokens("$..time")) end = Math.Max(end, (float)time);
                data.Animations.Add(new Animation(animation.Name, end));
            }
            return data;
        }
    }

    public class Bone
    {
        internal BoneData Data { get; private set; }
        internal Bone Parent { get; private set; }
        internal float x, y, rotation, scaleX, scaleY, worldRotation;
        public float worldX, worldY;

        internal Bone(BoneData data, Bone parent) { Data = data; Parent = parent; SetToSetupPose(); }

        internal void SetToSetupPose()
        {
            x = Data.X; y = Data.Y; rotation = Data.Rotation; scaleX = Data.ScaleX; scaleY = Data.ScaleY;
        }

        // Position and rotation in the skeleton's space, through the parent bones.
        internal void UpdateWorldTransform()
        {
            if (Parent == null) { worldX = x; worldY = y; worldRotation = rotation; return; }
            double radians = Parent.worldRotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            // Only the parent's local scale is used, so scale does not build up down a chain of
            // bones as it does in Spine's world transform.
            worldX = Parent.worldX + (x * Parent.scaleX) * cos - (y * Parent.scaleY) * sin;
            worldY = Parent.worldY + (x * Parent.scaleX) * sin + (y * Parent.scaleY) * cos;
            worldRotation = Parent.worldRotation + rotation;
        }
    }

    public class Slot
    {
        internal SlotData Data { get; private set; }
        public float R, G, B;
        internal float A;
        internal string AttachmentName;

        internal Slot(SlotData data) { Data = data; SetToSetupPose(); }

        internal void SetToSetupPose()
        {
            R = Data.R; G = Data.G; B = Data.B; A = Data.A;
            AttachmentName = Data.AttachmentName;
        }
    }

    public class Skeleton
    {
        public SkeletonData data { get; private set; }
        internal List<Bone> Bones { get; private set; }
        public List<Slot> Slots { get; private set; }
        public float A = 1f;
        internal string SkinName { get; private set; }

        internal Skeleton(SkeletonData data)
        {
            this.data = data;
            Bones = new List<Bone>();
            foreach (var boneData in data.Bones)
                Bones.Add(new Bone(boneData, boneData.Parent == null ? null : Bones[data.Bones.IndexOf(boneData.Parent)]));
            Slots = new List<Slot>();
            foreach (var slotData in data.Slots) Slots.Add(new Slot(slotData));
            UpdateWorldTransform();
        }

        internal void UpdateWorldTransform()
        {
            foreach (var bone in Bones) bone.UpdateWorldTransform();
        }

        public Bone FindBone(string boneName) { return Bones.Find(bone => bone.Data.Name == boneName); }

        Slot FindSlot(string slotName) { return Slots.Find(slot => slot.Data.Name == slotName); }

        // Attachments are looked up by the skin's name first; the stand-in keeps the name.
        public void SetSkin(string skinName) { SkinName = skinName; }

        public void SetToSetupPose()
        {
            SetBonesToSetupPose();
            SetSlotsToSetupPose();
        }

        public void SetBonesToSetupPose()
        {
            foreach (var bone in Bones) bone.SetToSetupPose();
            UpdateWorldTransform();
        }

        public void SetSlotsToSetupPose()
        {
            foreach (var slot in Slots) slot.SetToSetupPose();
        }

        // Shows the named attachment in the slot; a slot the skeleton lacks is an error, as in Spine
        // (without the skeleton's JSON every slot is known, and made when first named).
        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            if (slot == null)
            {
                if (data.read) throw new Exception("Slot not found: " + slotName);
                slot = new Slot(new SlotData { Name = slotName });
                Slots.Add(slot);
            }
            // Any attachment name is stored without being looked up, whereas Spine throws when
            // neither the skin nor the default skin has that attachment for the slot.
            slot.AttachmentName = attachmentName;
        }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal int lastLoop;
        internal bool completedOnce;

        public Animation Animation { get; internal set; }
        public Animation animation { get { return Animation; } }
        internal bool Loop;
        internal float Time;
        internal float Delay;
        public float TimeScale { get; set; }

        public event AnimationState.CompleteDelegate Complete;

        internal void OnComplete(AnimationState state, int trackIndex, int loopCount)
        {
            if (Complete != null) Complete(state, trackIndex, loopCount);
        }
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public float TimeScale { get; set; }

        public event CompleteDelegate Complete;

        internal AnimationState(SkeletonData data)
        {
            this.data = data;
            TimeScale = 1f;
        }

        Animation Find(string animationName)
        {
            var animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return animation;
        }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        // Plays the animation on the track at once, dropping what was queued there.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = Find(animationName), Loop = loop, TimeScale = 1f };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        // Queues the animation after the track's last one; a delay of 0 or less counts from that one's end.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            var entry = new TrackEntry { Animation = Find(animationName), Loop = loop, TimeScale = 1f };
            entry.Delay = delay <= 0f ? Math.Max(0f, last.Animation.Duration + delay) : delay;
            last.next = entry;
            return entry;
        }

        internal void ClearTracks() { tracks.Clear(); }

        // Moves every track on by the time; fires Complete at each end of an animation (each loop for looping ones).
        internal void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null) continue;
                entry.Time += delta * entry.TimeScale;
                float duration = entry.Animation.Duration;
                int loops = duration > 0f ? (int)(entry.Time / duration) : entry.lastLoop + 1;
                if (entry.Loop ? loops > entry.lastLoop : (loops > 0 && !entry.completedOnce))
                {
                    entry.lastLoop = loops;
                    entry.completedOnce = true;
                    entry.OnComplete(this, i, loops);
                    if (Complete != null) Complete(this, i, loops);
                }
                var next = tracks[i] == entry ? entry.next : null;
                if (next != null && entry.Time >= next.Delay)
                {
                    next.Time = entry.Time - next.Delay;
                    tracks[i] = next;
                }
            }
        }
    }
}

// The skeleton's data: the Spine JSON text asset.
public class SkeletonDataAsset : ScriptableObject
{
    public TextAsset skeletonJSON;

    Spine.SkeletonData data;

    public Spine.SkeletonData GetSkeletonData(bool quiet)
    {
        // The quiet argument is ignored in this stub. A missing JSON gives an empty SkeletonData
        // that accepts every animation and slot name, whereas spine-unity logs an error (unless
        // quiet) and returns null.
        if (data == null) data = Spine.SkeletonData.FromJson(skeletonJSON != null ? skeletonJSON.text : null);
        return data;
    }
}

// A Spine skeleton as an NGUI widget, animated each frame by its AnimationState.
public class SkeletonAnimation : UIWidget
{
    // Stops every skeleton animation while true.
    public static bool paused;

    public SkeletonDataAsset skeletonDataAsset;
    public float timeScale = 1f;
    public bool loop;

    public Spine.Skeleton skeleton { get; private set; }
    public Spine.AnimationState state { get; private set; }

    // The animation on track 0; setting it plays it there with `loop`.
    public string AnimationName
    {
        get { var entry = state != null ? state.GetCurrent(0) : null; return entry != null ? entry.Animation.Name : null; }
        set
        {
            if (state == null) Reset();
            // An empty name clears every track here, not only track 0 as in spine-unity.
            if (string.IsNullOrEmpty(value)) state.ClearTracks();
            else state.SetAnimation(0, value, loop);
        }
    }

    void Awake() { Reset(); }

    public void SetSkin(string skinName)
    {
        skeleton.SetSkin(skinName);
        skeleton.SetSlotsToSetupPose();
    }

    // Builds the skeleton and its state again from the data asset.
    public void Reset()
    {
        // Without a data asset this stub still builds an empty skeleton and state, whereas
        // spine-unity builds nothing and leaves them null.
        var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new Spine.SkeletonData();
        skeleton = new Spine.Skeleton(data);
        state = new Spine.AnimationState(data);
    }

    public override void Update()
    {
        base.Update();
        if (paused || state == null) return;
        // Only the track times advance. No animation is applied to the bones or slots, so they
        // keep their setup pose or whatever was set by hand, unlike spine-unity, which applies the
        // state and updates world transforms each frame.
        state.Update(Time.deltaTime * timeScale);
    }
}
