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

        public bool isDone
        {
            get => _isDone;
            internal set
            {
                _isDone = value;
                progress = 1f;
            }
        }

        public bool allowSceneActivation { get; set; } = true;

        protected internal override bool KeepWaiting => !_isDone;
    }
}
