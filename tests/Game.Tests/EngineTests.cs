/*
 * Checks the engine's frame loop against a log. Recorder appends the object's name with each
 * lifecycle callback, or a timed coroutine step, to one static list. Each test creates objects,
 * advances frames with Engine.Step and compares the list with the expected order. The constructor
 * resets the game and clears the list before every test, because xUnit builds a new test-class
 * instance per fact and every Recorder shares the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Recorder : MonoBehaviour
    {
        /// <summary>
        /// Static, so every Recorder in any scene writes to the same list. An object named "A" logs
        /// entries such as "A.Awake".
        /// </summary>
        public static List<string> Calls = new List<string>();

        private void Awake() { Calls.Add(name + ".Awake"); }
        private void OnEnable() { Calls.Add(name + ".OnEnable"); }
        private void Start() { Calls.Add(name + ".Start"); }
        private void Update() { Calls.Add(name + ".Update"); }
        private void OnDisable() { Calls.Add(name + ".OnDisable"); }
        private void OnDestroy() { Calls.Add(name + ".OnDestroy"); }

        public IEnumerator Outer()
        {
            Calls.Add("outer begins " + Time.time.ToString("0.0"));
            // Waiting on the coroutine that StartCoroutine returns keeps Outer suspended until
            // Inner and all it yields have finished, so "outer ends" is logged last.
            yield return StartCoroutine(Inner());
            Calls.Add("outer ends " + Time.time.ToString("0.0"));
        }

        private IEnumerator Inner()
        {
            yield return new WaitForSeconds(1f);
            Calls.Add("inner waited " + Time.time.ToString("0.0"));
            // Yields the bare enumerator rather than a started coroutine. The test still expects
            // it to run to its end before Outer resumes.
            yield return Nested();
        }

        private IEnumerator Nested()
        {
            yield return null;
            Calls.Add("nested ran");
        }
    }

    public class EngineTests
    {
        public EngineTests()
        {
            TestGame.Reset();
            Recorder.Calls.Clear();
        }

        [Fact]
        public void LifeCycleRunsAwakeOnEnableStartThenUpdate()
        {
            GameObject go = new GameObject("A");
            go.AddComponent<Recorder>();
            // AddComponent already logs Awake and OnEnable, as the coroutine test shows before any
            // step. Start runs once before the first Update, and each step adds one Update.
            Engine.Step();
            Engine.Step();
            Assert.Equal(new[] { "A.Awake", "A.OnEnable", "A.Start", "A.Update", "A.Update" }, Recorder.Calls);

            Recorder.Calls.Clear();
            go.SetActive(false);
            Engine.Step();
            go.SetActive(true);
            // Reactivation gives OnEnable but no second Start. The destroyed object still gets its
            // Update in the next step, followed by OnDisable and OnDestroy.
            Object.Destroy(go);
            Engine.Step();
            Assert.Equal(new[] { "A.OnDisable", "A.OnEnable", "A.Update", "A.OnDisable", "A.OnDestroy" }, Recorder.Calls);
            // The overloaded == makes the destroyed object equal null, although the local still
            // holds the reference.
            Assert.True(go == null);
        }

        [Fact]
        public void InactiveObjectWakesOnlyWhenActivated()
        {
            GameObject parent = new GameObject("P");
            parent.SetActive(false);
            GameObject child = new GameObject("C");
            child.transform.parent = parent.transform;
            child.AddComponent<Recorder>();
            Engine.Step();
            Assert.Empty(Recorder.Calls);

            // A component under an inactive parent gets no callbacks, not even Awake. Activating
            // the parent delivers Awake and OnEnable at once, before any step.
            parent.SetActive(true);
            Assert.Equal(new[] { "C.Awake", "C.OnEnable" }, Recorder.Calls);
        }

        [Fact]
        public void CoroutinesWaitScaledSecondsAndNestedRoutines()
        {
            // At 0.1 s per Step, the 15 steps below cover 1.5 s of game time. The default of 1/30
            // is set back at the end.
            Engine.FrameStep = 0.1f;
            Recorder r = new GameObject("R").AddComponent<Recorder>();
            r.StartCoroutine(r.Outer());
            Assert.Equal(new[] { "R.Awake", "R.OnEnable", "outer begins 0.0" }, Recorder.Calls);
            Recorder.Calls.Clear();

            for (int i = 0; i < 15; i++)
                Engine.Step();
            List<string> steps = Recorder.Calls.FindAll(c => !c.StartsWith("R."));
            Assert.Equal(3, steps.Count);
            Assert.StartsWith("inner waited", steps[0]);
            // Substring(13) drops "inner waited " to leave the logged time. The 1.15 bound lets
            // the one-second wait resume up to about one 0.1 s step late.
            Assert.InRange(float.Parse(steps[0].Substring(13)), 1.0f, 1.15f);
            Assert.Equal("nested ran", steps[1]);
            Assert.StartsWith("outer ends", steps[2]);

            Recorder.Calls.Clear();
            r.StartCoroutine(r.Outer());
            // Turning the object off and on stops the restarted Outer: after 1.5 s, Inner has
            // logged nothing.
            r.gameObject.SetActive(false);
            r.gameObject.SetActive(true);
            for (int i = 0; i < 15; i++)
                Engine.Step();
            Assert.DoesNotContain(Recorder.Calls, c => c.StartsWith("inner"));
            Engine.FrameStep = 1f / 30f;
        }

        [Fact]
        public void SceneLoadKeepsDontDestroyOnLoadObjectsAndDropsTheRest()
        {
            // Builds each loaded scene as one Recorder object named after the scene, for example
            // "First object".
            Engine.SceneBuilder = name => new GameObject(name + " object").AddComponent<Recorder>();
            Engine.LoadScene("First");
            GameObject kept = new GameObject("Kept");
            kept.AddComponent<Recorder>();
            Object.DontDestroyOnLoad(kept);
            GameObject dropped = GameObject.Find("First object");

            Application.LoadLevel("Second");
            Engine.Step();

            Assert.Equal("Second", Application.loadedLevelName);
            Assert.True(kept != null);
            Assert.True(dropped == null);
            Assert.NotNull(GameObject.Find("Second object"));
            Assert.Contains("First object.OnDestroy", Recorder.Calls);
            Assert.DoesNotContain("Kept.OnDestroy", Recorder.Calls);
        }
    }
}
