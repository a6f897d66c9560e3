/*
 * Serializable data for one spoken line: its text, edited in a box of two to five lines, and the
 * audio resource named letterSound.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Dialogues
{
    [Serializable]
    public struct SingleDialogueLine
    {
        [Tooltip("Звук одной буквы")] public AudioResource letterSound;
        [Tooltip("Текст, который говорится"), TextArea(2,5)] public string text;
        
    }
}
