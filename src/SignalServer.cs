using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace RenviLix;

/// <summary>
/// TCP server that sends each signal, such as a log writer's error, as a line to every connected
/// client.
/// </summary>
class SignalServer
{
    readonly TcpListener listener;
    readonly List<TcpClient> clients = new List<TcpClient>();
    public bool IsStarted { get; private set; }

    public SignalServer(int port)
    {
        listener = new TcpListener(IPAddress.Any, port);
    }

    public void Start()
    {
        listener.Start();
        IsStarted = true;
        listener.BeginAcceptTcpClient(OnAccept, null);
    }

    void OnAccept(IAsyncResult result)
    {
        lock (clients) clients.Add(listener.EndAcceptTcpClient(result));
        listener.BeginAcceptTcpClient(OnAccept, null);
    }

    /// <summary>
    /// A client that can no longer be written to is dropped.
    /// </summary>
    public void SendFromServer(string text)
    {
        byte[] line = Encoding.UTF8.GetBytes(text + "\r\n");
        lock (clients)
            foreach (var client in clients.ToList())
            {
                try { client.GetStream().Write(line, 0, line.Length); }
                catch (Exception) { clients.Remove(client); }
            }
    }
}
