// Stand-in for the HUD Text plug-in's floating-text component, with the game's own ShowDamage and
// ShowMessage (they name CharacterBehaviour, so it lives with the scripts). It keeps the entries it
// shows and drops each one when its time is up; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public enum EntryTypes
    {
        Damage,
        Message
    }

    public class Entry
    {
        public string Text;
        public Color Color;
        public EntryTypes Type;
        public float EndTime;
    }

    /// <summary>
    /// Seconds an entry stays on top of its stay duration while it floats away.
    /// </summary>
    public float FadeDuration = 1f;

    public readonly List<Entry> Entries = new List<Entry>();

    public bool isVisible
    {
        get { return Entries.Count > 0; }
    }

    public void Add(object obj, Color c, float stayDuration)
    {
        Add(obj, c, stayDuration, EntryTypes.Message);
    }

    public void ShowDamage(CharacterBehaviour character, object amount, Color c, EntryTypes type)
    {
        Add(amount is float ? Mathf.RoundToInt((float)amount).ToString() : amount.ToString(), c, 0f, type);
    }

    public void ShowMessage(string message, Color c, EntryTypes type)
    {
        Add(message, c, 0f, type);
    }

    private void Add(object obj, Color c, float stayDuration, EntryTypes type)
    {
        Entries.Add(new Entry { Text = obj.ToString(), Color = c, Type = type, EndTime = Time.time + stayDuration + FadeDuration });
    }

    private void Update()
    {
        Entries.RemoveAll(entry => entry.EndTime <= Time.time);
    }
}
