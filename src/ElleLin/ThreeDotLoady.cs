/*
 * Animates a loading text that cycles through no dots, then one, two and three dots. StartLoady
 * starts a coroutine that waits _stateChangePause seconds and advances one step. While _active is
 * still set, that coroutine then starts a fresh one. StopLoady clears the flag and stops whichever
 * coroutine is current.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace ElleLin
{
    public class ThreeDotLoady : Loady
    {
        [SerializeField] private TextMeshProUGUI _text;
        [Range(0.1f, 1f)]
        [SerializeField] private float _stateChangePause = 0.33f;

        private Coroutine _stateChangeRoutine;
        private int _state;

        private string[] dots = new string[]
        {
            string.Empty,
            ".",
            "..",
            "...",
        };

        private bool _active;

        public override void StartLoady()
        {
            // The flag keeps a second StartLoady from starting a parallel chain, which would make
            // the dots advance twice as fast.
            if (_active)
            {
                return;
            }
            _active = true;

            _stateChangeRoutine = StartCoroutine(changeState());
        }

        public override void StopLoady()
        {
            _active = false;

            if (_stateChangeRoutine != null)
            {
                StopCoroutine(_stateChangeRoutine);
                _stateChangeRoutine = null;
            }
        }

        private IEnumerator changeState()
        {
            yield return new WaitForSeconds(_stateChangePause);
            increment();
            if (_active)
            {
                _stateChangeRoutine = StartCoroutine(changeState());
            }
        }

        private void increment()
        {
            // With four entries the state wraps from 3 back to 0, so the text runs "", ".", "..",
            // "...", "" and so on.
            _state = (_state + 1) % dots.Length;
            _text.text = dots[_state];
        }
    }
}
