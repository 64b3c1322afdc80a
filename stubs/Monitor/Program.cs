// Stand-in for the editor's behaviour debugger monitor window: a console that finds the game's
// debugger through its service announcements, prints what it reports and sends the commands typed
// on standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Behave.Debugger;
using Behave.NewAssets;
using BehaveResult = Behave.Runtime.BehaveResult;

static class Program
{
    static readonly Dictionary<int, string[]> s_Components = new Dictionary<int, string[]>();
    static readonly object s_Lock = new object();
    static int s_Closed;

    static int Main()
    {
        IPEndPoint service = AwaitAnnouncement();
        Console.WriteLine("Connecting to " + service);
        var client = new TcpClient();
        client.Connect(service);
        NetworkStream stream = client.GetStream();
        new Thread(() => Receive(stream)) { IsBackground = true }.Start();
        // The game drops a monitor it has not heard from for 30 seconds.
        new Timer(_ => Send(stream, null), null, 0, 5000);
        Console.WriteLine("Commands: plug|unplug|tick|reset TREE; override add|update TREE NAME Success|Failure|Running [on|off]; " +
            "override remove TREE NAME; break add|remove TREE COMPONENT; break update TREE COMPONENT on|off");
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            try
            {
                ProtocolMessage message = Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                if (message != null) Send(stream, message);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Not understood: " + line);
            }
        }
        client.Close();
        return 0;
    }

    /// <summary>
    /// Waits on the broadcast port, under the same setting as the game, for a BroadcastAvailable.
    /// </summary>
    static IPEndPoint AwaitAnnouncement()
    {
        IPAddress group = IPAddress.Parse(Debugging.BroadcastGroup);
        bool local = IPAddress.IsLoopback(group);
        using (var listener = new UdpClient(new IPEndPoint(local ? group : IPAddress.Any, Debugging.kBroadcastPort)))
        {
            if (!local) listener.JoinMulticastGroup(group);
            Console.WriteLine("Waiting for the game's debugger on " + group + ":" + Debugging.kBroadcastPort);
            while (true)
            {
                IPEndPoint from = null;
                byte[] data = listener.Receive(ref from);
                var announcement = data.Length > 4 ? Interface.CreateMessage(data, 0, data.Length) as BroadcastAvailable : null;
                if (announcement != null) return new IPEndPoint(new IPAddress(announcement.IP), announcement.Port);
            }
        }
    }

    /// <summary>
    /// Sends a length-prefixed message, or a bare zero length as a ping.
    /// </summary>
    static void Send(NetworkStream stream, ProtocolMessage message)
    {
        byte[] data = message == null ? new byte[0] : message.GetBytes();
        lock (s_Lock)
        {
            try
            {
                stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)), 0, 4);
                stream.Write(data, 0, data.Length);
            }
            catch (IOException)
            {
                Closed();
            }
        }
    }

    /// <summary>
    /// Ends the monitor once the game has closed the connection.
    /// </summary>
    static void Closed()
    {
        if (Interlocked.Exchange(ref s_Closed, 1) != 0) return;
        Console.WriteLine("The game closed the connection.");
        Environment.Exit(0);
    }

    static ProtocolMessage Parse(string[] words)
    {
        if (words.Length == 0) return null;
        Func<int, int> number = i => int.Parse(words[i]);
        Func<int, bool> on = i => words.Length <= i || words[i] == "on";
        switch (words[0] + (words[0] == "override" || words[0] == "break" ? " " + words[1] : ""))
        {
            case "plug": return new SetTreePlugged { ID = number(1), Plugged = true };
            case "unplug": return new SetTreePlugged { ID = number(1), Plugged = false };
            case "tick": return new TickTree { ID = number(1) };
            case "reset": return new ResetTree { ID = number(1) };
            case "override add": return new AddOverride { TreeID = number(2), Name = words[3], Value = (int)Enum.Parse(typeof(BehaveResult), words[4], true), Enabled = on(5) };
            case "override update": return new UpdateOverride { TreeID = number(2), Name = words[3], Value = (int)Enum.Parse(typeof(BehaveResult), words[4], true), Enabled = on(5) };
            case "override remove": return new RemoveOverride { TreeID = number(2), Name = words[3] };
            case "break add": return new AddBreakPoint { TreeID = number(2), ComponentID = number(3) };
            case "break update": return new UpdateBreakPoint { TreeID = number(2), ComponentID = number(3), Enabled = on(4) };
            case "break remove": return new RemoveBreakPoint { TreeID = number(2), ComponentID = number(3) };
            default: throw new FormatException();
        }
    }

    static void Receive(NetworkStream stream)
    {
        var reader = new BinaryReader(stream);
        try
        {
            while (true)
            {
                int length = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                if (length > 0) Print(Interface.CreateMessage(reader.ReadBytes(length), 0, length));
            }
        }
        catch (IOException)
        {
            Closed();
        }
    }

    static void Print(ProtocolMessage message)
    {
        var addTree = message as AddTree;
        var update = message as UpdateTree;
        if (message is AddAgent) Console.WriteLine("agent {0}: {1}", ((AddAgent)message).ID, ((AddAgent)message).Name);
        else if (message is AddAgentTrees) Console.WriteLine("agent {0} runs trees {1}", ((AddAgentTrees)message).ID, string.Join(", ", ((AddAgentTrees)message).TreeIDs));
        else if (message is RemoveAgent) Console.WriteLine("agent {0} removed", ((RemoveAgent)message).ID);
        else if (message is RemoveTree) Console.WriteLine("tree {0} removed", ((RemoveTree)message).ID);
        else if (message is InitialStateEnd) Console.WriteLine("(initial state complete)");
        else if (addTree != null)
        {
            var tree = (Tree)new Serializer().Deserialize(new MemoryStream(addTree.AssetData), null, typeof(Tree));
            s_Components[addTree.ID] = tree.Components.Select(c => c.GetType().Name + (c is Behave.NewAssets.Action ? " " + ((Behave.NewAssets.Action)c).Name : "")).ToArray();
            Console.WriteLine("tree {0}: {1}", addTree.ID, addTree.Name);
            for (int i = 0; i < s_Components[addTree.ID].Length; i++) Console.WriteLine("  component {0}: {1}", i, s_Components[addTree.ID][i]);
        }
        else if (update != null)
        {
            var parts = new List<string>();
            for (; update != null; update = update.SubtreeUpdate)
            {
                string[] components;
                string active = s_Components.TryGetValue(update.ID, out components) && update.ActiveComponentID >= 0 && update.ActiveComponentID < components.Length
                    ? components[update.ActiveComponentID] : "none";
                parts.Add(string.Format("tree {0} at component {1} ({2}){3}", update.ID, update.ActiveComponentID, active, update.Plugged ? "" : ", unplugged"));
            }
            Console.WriteLine(string.Join(" > ", parts));
        }
        else Console.WriteLine(message.GetType().Name);
    }
}
