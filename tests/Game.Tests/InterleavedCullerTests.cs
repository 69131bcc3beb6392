/*
 * Checks that InterleavedCuller, within a named group, keeps its targets on only at every
 * modulus-th enable and turns the rest off.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A script the culler switches on and off.</summary>
    public class CulledProbe : MonoBehaviour
    {
    }

    [Collection("Engine")]
    public class InterleavedCullerTests
    {
        [Fact]
        public void OnlyEveryModulusEnableInAGroupKeepsItsTargetsOn()
        {
            EngineLoop.Reset();
            // The shared counter is cleared so the group's count starts at zero.
            InterleavedCuller.cullCounter.Clear();
            bool[] expected = { true, false, false, true, false };
            CulledProbe[] probes = new CulledProbe[expected.Length];
            for (int i = 0; i < expected.Length; i++)
            {
                GameObject go = new GameObject("culled" + i);
                // Created inactive so the culler counts nothing until its group, modulus and
                // targets are set.
                go.SetActive(false);
                probes[i] = go.AddComponent<CulledProbe>();
                InterleavedCuller culler = go.AddComponent<InterleavedCuller>();
                culler.group = "asteroids";
                culler.modulus = 3;
                culler.targets = new MonoBehaviour[] { probes[i] };
            }
            // Enabled one at a time with a step between, so the count follows the index: with
            // modulus 3 only the first and fourth stay on.
            for (int i = 0; i < expected.Length; i++)
            {
                probes[i].gameObject.SetActive(true);
                EngineLoop.Step();
            }
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], probes[i].enabled);
            }
        }
    }
}
