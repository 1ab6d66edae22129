// Stand-in plumbing: a hidden persistent object whose Update hands finished web work to the game on the main thread.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>Work that a web request does on the main thread; Step returns true when it is over.</summary>
    internal interface INetworkJob
    {
        bool Step();
    }

    internal sealed class NetworkPump : MonoBehaviour
    {
        static readonly List<INetworkJob> jobs = new List<INetworkJob>();
        static NetworkPump pump;

        public static void Add(INetworkJob job)
        {
            jobs.Add(job);
            if (pump == null)
            {
                var holder = new GameObject("[Network]");
                pump = holder.AddComponent<NetworkPump>();
                DontDestroyOnLoad(holder);
            }
        }

        void Update()
        {
            if (pump != this)
            {
                return;
            }
            foreach (INetworkJob job in jobs.ToArray())
            {
                bool over = true;
                try
                {
                    over = job.Step();
                }
                catch (Exception e)
                {
                    Player.LogException(e);
                }
                if (over)
                {
                    jobs.Remove(job);
                }
            }
        }

        void OnDestroy()
        {
            if (pump == this)
            {
                pump = null;
            }
        }
    }
}
