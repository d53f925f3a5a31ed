using System;
using System.Collections.Generic;

/// <summary>
/// Masks the words of ProfanityList in chat messages. The chat sorts the list longest first, so a
/// longer word is masked before a shorter one inside it.
/// </summary>
public static class ChatProfanityFilter
{
    public static List<string> ProfanityList = new List<string>();

    /// <summary>
    /// Replaces every listed word found in a word of the message, in any letter case, with as many
    /// asterisks.
    /// </summary>
    public static string CheckAndReplaceProfanityWordByWord(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return message;
        }

        string[] words = message.Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            foreach (string profanity in ProfanityList)
            {
                if (string.IsNullOrEmpty(profanity))
                {
                    continue;
                }

                int index = words[i].IndexOf(profanity, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    words[i] = words[i].Substring(0, index) + new string('*', profanity.Length) + words[i].Substring(index + profanity.Length);
                    index = words[i].IndexOf(profanity, index + profanity.Length, StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        return string.Join(" ", words);
    }
}
