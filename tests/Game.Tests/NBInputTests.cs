/*
 * Checks that buttons reach only the listener with the highest enabled priority. Two listeners at
 * a low and a high priority are made, Space is held for one engine step, and only the higher one
 * may see it. The higher one is then disabled, and the lower one is expected to become current and
 * see the still-held button.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class NBInputTests
    {
        private static NBInput NewListener(NBInputManager.EInputPriority priority)
        {
            GameObject go = new GameObject("listener " + priority);
            // The object stays inactive while the component is added, so the priority is set
            // before the listener is enabled again.
            go.SetActive(false);
            NBInput input = go.AddComponent<NBInput>();
            input.inputPriority = priority;
            go.SetActive(true);
            return input;
        }

        [Fact]
        public void OnlyTheHighestRegisteredPriorityGetsTheButtons()
        {
            EngineLoop.Reset();
            NBInput game = NewListener(NBInputManager.EInputPriority.P01_GameLow);
            NBInput dialog = NewListener(NBInputManager.EInputPriority.P07_DialogLow);
            try
            {
                Input.SetKey(KeyCode.Space, true);
                EngineLoop.Step();

                Assert.True(dialog.GetButtonDown(NBInputManager.EButton.FaceButtonDown));
                Assert.False(game.GetButtonDown(NBInputManager.EButton.FaceButtonDown));
                Assert.False(game.GetButton(NBInputManager.EButton.FaceButtonDown));

                // No engine step follows, so disabling must at once hand the current priority back
                // to the game listener.
                dialog.enabled = false;
                Assert.Equal(NBInputManager.EInputPriority.P01_GameLow, NBInputManager.CurrentPriority);
                Assert.True(game.GetButton(NBInputManager.EButton.FaceButtonDown));
            }
            finally
            {
                // Both listeners are disabled even after a failed assert, so later tests in the
                // collection start without them.
                dialog.enabled = false;
                game.enabled = false;
            }
        }
    }
}
