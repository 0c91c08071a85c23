// Stand-in for XNA's Microsoft.Xna.Framework.Storage.StorageDevice, which MonoGame does not have.
// Written for this game from MIRIZOSaveGameEngine's calls: the selector and the container open at
// once, on the local disk, and hand their callbacks a completed IAsyncResult.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// A finished asynchronous call: carries its state and its result.
        /// </summary>
        private sealed class CompletedResult : IAsyncResult
        {
            public CompletedResult(object asyncState, object result)
            {
                AsyncState = asyncState;
                Result = result;
            }

            public object Result { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        private static IAsyncResult complete(object result, AsyncCallback callback, object state)
        {
            IAsyncResult asyncResult = new CompletedResult(state, result);
            if (callback != null)
            {
                callback(asyncResult);
            }
            return asyncResult;
        }

        /// <summary>
        /// There is one device here, the user's own folder: it is chosen at once.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Result;
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return complete(new StorageContainer(displayName), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Result;
        }
    }
}
