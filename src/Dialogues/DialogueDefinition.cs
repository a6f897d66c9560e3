/*
 * Asset for one dialogue: the speaker's name, shown as author, and the ordered lines that are
 * typed out one after another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialogues
{
    [System.Serializable, CreateAssetMenu(
        menuName = "Жабки/Диалог",
        fileName = "DialogueDefinition"
    )]
    public class DialogueDefinition : ScriptableObject
    {
        [Tooltip("Кто говорит диалог")]
        public string author;

        [Tooltip("Что говорят")]
        public List<SingleDialogueLine> lines;
    }
}
