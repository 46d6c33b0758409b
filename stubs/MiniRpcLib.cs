// Stand-in for MiniRpcLib, the network action library, which no registry serves: a small working
// replacement within one process. An action carries its argument as bytes, by the argument's own
// Serialize and a fresh instance's Deserialize, to the handler registered for it, with the sending
// network user: the one this machine has authority over.
using System.Linq;
using System.Runtime.Serialization;
using MiniRpcLib.Action;
using RoR2;
using UnityEngine.Networking;

namespace MiniRpcLib
{
    public enum Target
    {
        Server,
        Client
    }

    public static class MiniRpc
    {
        public static MiniRpcInstance CreateInstance(string modGuid) => new MiniRpcInstance();
    }

    public class MiniRpcInstance
    {
        public IRpcAction<T> RegisterAction<T>(Target target, System.Action<NetworkUser, T> action) where T : MessageBase => new RpcAction<T>(target, action);
    }
}

namespace MiniRpcLib.Action
{
    public interface IRpcAction<T>
    {
        void Invoke(T argument, NetworkUser target = null);
    }

    internal class RpcAction<T> : IRpcAction<T> where T : MessageBase
    {
        private readonly Target target;
        private readonly System.Action<NetworkUser, T> handler;

        internal RpcAction(Target target, System.Action<NetworkUser, T> handler)
        {
            this.target = target;
            this.handler = handler;
        }

        // Reaches the server once, a named user once, and otherwise every user's client.
        public void Invoke(T argument, NetworkUser target = null)
        {
            NetworkWriter writer = new NetworkWriter();
            argument.Serialize(writer);
            NetworkUser sender = NetworkUser.readOnlyInstancesList.FirstOrDefault(user => user.hasAuthority);
            int receivers = target || this.target == Target.Server ? 1 : NetworkUser.readOnlyInstancesList.Count;
            for (int i = 0; i < receivers; i++)
            {
                T message = (T)FormatterServices.GetUninitializedObject(typeof(T));
                message.Deserialize(new NetworkReader(writer.ToArray()));
                this.handler(sender, message);
            }
        }
    }
}
