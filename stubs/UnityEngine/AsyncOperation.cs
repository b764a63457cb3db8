// Stand-in for UnityEngine.AsyncOperation and ResourceRequest: a load that completes on the next frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        public float progress => isDone ? 1f : 0.9f;

        /// <summary>Raised when the operation completes; a handler added afterwards is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> handlers = _completed;
            _completed = null;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Messages.Report(e);
                }
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
        }

        /// <summary>The loaded asset, null if there was none.</summary>
        public Object asset => _asset;
    }
}
