using System;
using System.Collections.Generic;
using System.Xml;

namespace VALBERIO.Network
{
    /// <summary>
    /// What the device asks of the sync server.
    /// </summary>
    public enum SvrTaskType
    {
        PutLookupFile,
        PutPacketFile,
        NetDataFile
    }

    /// <summary>
    /// The server's answer. DeleteLocalDataFile is a modifier bit that goes with Success; the
    /// other values are the main result.
    /// </summary>
    [Flags]
    public enum SvrTaskResult
    {
        None = 0,
        Success = 0x1,
        Failed = 0x2,
        StorageIFSizeFaulty = 0x4,
        StorageConnected = 0x8,
        DbCorrupt = 0x10,
        SvrCannnotDelete = 0x20,
        AnotherWsDataPut = 0x40,
        StorageStoraged = 0x80,
        StorageFailure = 0x100,
        DeleteLocalDataFile = 0x10000
    }

    /// <summary>
    /// One task frame: the device sends it with Type and Message, the server returns it with its
    /// Result.
    /// </summary>
    public class ServerTask
    {
        public SvrTaskType Type;
        public string Message;
        public SvrTaskResult Result;

        public bool HasResult(SvrTaskResult result)
        {
            return (Result & result) == result;
        }

        public SvrTaskResult GetMainResult()
        {
            return Result & ~SvrTaskResult.DeleteLocalDataFile;
        }

        public ServerTaskList ToList()
        {
            ServerTaskList list = new ServerTaskList();
            list.Add(this);
            return list;
        }
    }

    public class ServerTaskList : List<ServerTask>
    {
    }

    /// <summary>
    /// A task kept as an XML node: the node's child elements are handed in one by one, and the
    /// outgoing values are written as child elements of a node.
    /// </summary>
    public abstract class ServerTaskAbs
    {
        protected ServerTaskAbs(XmlNode node)
        {
            if (node == null)
                return;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                    SetIncomingTaskValue(child.Name, child.InnerText);
            }
        }

        protected abstract void SetIncomingTaskValue(string name, string val);

        protected abstract SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node);
    }
}
