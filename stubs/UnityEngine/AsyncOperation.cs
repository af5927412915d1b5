// Stand-in for Unity's AsyncOperation (see README): a scene load that coroutines wait on until it is done.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        internal AsyncOperation()
        {
        }

        /// <summary>0.9 once loaded in the background; 1 when the scene is active.</summary>
        public float progress { get; internal set; }

        /// <summary>The scene is active: done, progress 1.</summary>
        internal void SetDone()
        {
            _isDone = true;
            progress = 1f;
        }

        public bool allowSceneActivation { get; set; } = true;

        protected internal override bool KeepWaiting => !_isDone;
    }
}
