/*
 * Runs a conversation: LaunchDialogue enters the Talking state, spawns a dialogue camera and pops
 * up the box. ProcessDialogueLine then types each line one character at a time, as a chain of
 * nested coroutines. CloseDialogue undoes all of this and calls the caller's callback. Update
 * refreshes the continue flag every frame from the Continue action, and the coroutines poll it
 * both to skip typing and to advance.
 */
using System;
using System.Collections;
using Audio;
using DG.Tweening;
using Input;
using Player;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using VContainer;

namespace Dialogues
{
    public class DialogueController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform dialogueObject;

        [SerializeField]
        private TMP_Text dialogueText;

        [SerializeField]
        private TMP_Text dialogueAuthor;

        [SerializeField]
        private CinemachineCamera dialogueCameraPrefab;

        [SerializeField]
        private float dialogueAppearTime;

        [SerializeField]
        private float soundFrequency = 0.1f;

        [SerializeField]
        private CinemachineBrain brain;

        [Inject]
        private readonly GameStateManager _game;

        [Inject]
        private readonly GameInput _input;

        [Inject]
        private readonly AudioManager _audio;

        private CinemachineCamera _currentDialogueCamera;
        private DialogueDefinition _currentDialogue;
        private int _lineIndex;
        private int _characterIndex;
        private bool _requestedContinue;
        private Action _callback;
        private float _lastSoundTime;

        private void Start()
        {
            // Enlarges the first rendered character by 20% each time the text is about to render;
            // the guard skips empty text, which has no character info.
            dialogueText.OnPreRenderText += txt =>
            {
                if (txt.characterInfo.Length == 0) return;
                txt.characterInfo[0].pointSize *= 1.2f;
            };
        }

        public void LaunchDialogue(
            DialogueDefinition dialogue,
            Vector3 cameraPos,
            Transform cameraLookAt,
            Action callback = null
        )
        {
            // Launches are ignored unless the player is walking, which also blocks a second
            // dialogue while one is open.
            if (_game.State != GameState.Walking) return;

            _callback = callback;
            _game.SwitchState(GameState.Talking);

            _currentDialogueCamera = Instantiate(
                dialogueCameraPrefab,
                cameraPos,
                Quaternion.identity
            );
            _currentDialogueCamera.Target.TrackingTarget = cameraLookAt;
            // Priority 5 lets the brain switch to this camera; CloseDialogue drops it to 0 to
            // blend back.
            _currentDialogueCamera.Priority = 5;

            _currentDialogue = dialogue;
            _lineIndex = 0;
            _characterIndex = 0;

            dialogueObject.localScale = Vector3.zero;
            dialogueObject.DOScale(Vector3.one * 0.8f, 0.5f)
                .SetEase(Ease.OutBack).Play();

            dialogueAuthor.text = dialogue.author;

            StartCoroutine(ProcessDialogueLine());
        }

        public IEnumerator CloseDialogue()
        {
            dialogueObject.DOScale(Vector3.zero, 0.5f).Play();

            _currentDialogueCamera.Priority = 0;
            yield return new WaitForSeconds(0.5f);
            // The camera is destroyed and the state restored only after the blend back ends. The
            // callback runs last, when the state is already Walking, so it can start another
            // dialogue.
            yield return new WaitUntil(() => !brain.IsBlending);
            _game.SwitchState(GameState.Walking);
            Destroy(_currentDialogueCamera.gameObject);
            _callback?.Invoke();
        }

        private IEnumerator ProcessDialogueLine()
        {
            _characterIndex = 0;

            // Past the last line, including a dialogue with no lines, the box waits for one more
            // press and then closes.
            if (_lineIndex >= _currentDialogue.lines.Count)
            {
                yield return new WaitUntil(() => _requestedContinue);
                yield return CloseDialogue();
                yield break;
            }

            var line = _currentDialogue.lines[_lineIndex];
            while (_characterIndex < line.text.Length)
            {
                _characterIndex++;

                // Letter sounds are throttled: with soundFrequency 0.1 and dialogueAppearTime
                // 0.03, one sounds about every fourth character.
                if (Time.time - _lastSoundTime > soundFrequency)
                {
                    _audio.PlaySound2D(line.letterSound);
                    _lastSoundTime = Time.time;
                }

                // A press while typing shows the rest of the line at once.
                if (_requestedContinue)
                    _characterIndex = line.text.Length;

                dialogueText.SetText(
                    line.text.Substring(0, _characterIndex)
                );
                yield return new WaitForSeconds(dialogueAppearTime);
            }

            yield return null;

            // Clears a press that may still be set, so the one that finished the typing does not
            // also advance the line.
            _requestedContinue = false;

            yield return new WaitUntil(
                () => _requestedContinue
            );

            _lineIndex++;
            _requestedContinue = false;
            // Each line runs as a nested coroutine, so the first one ends only after CloseDialogue
            // has run.
            yield return ProcessDialogueLine();
        }

        private void Update()
        {
            _requestedContinue = _input.Continue.WasPressedThisFrame() &&
                                 _game.State == GameState.Talking;
        }
    }
}
