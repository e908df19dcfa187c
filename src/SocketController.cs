using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using Newtonsoft.Json;

namespace tormeria
{
    internal class SocketController
    {


        /// <summary>
        /// Binds to loopback only, so just processes on this machine can connect.
        /// </summary>
        public static int  port = 6331;

      
       
        public static ServerClient clientDcs;
        public static bool serverStarted = false;
        static TcpListener server;


       //Start Server
        public static void ConnectServer()
        {

            // A failed start is swallowed, which leaves serverStarted false and makes SocketLoop
            // do nothing.
            try
            {

                server = new TcpListener(IPAddress.Loopback, port);
                server.Start();
                StartListening();
                serverStarted = true;
            }
            catch (System.Exception)
            {

                

            }
            
        }


        //Disconnect Server
        public static void Disconnect()
        {
            server.Stop();
            
        }


        //Start listening
        private static void StartListening()
        {

            server.BeginAcceptTcpClient(AcceptTcpClient, server);
        
        }
        //connect dcs client
        private static void AcceptTcpClient(IAsyncResult ar)
        {
            TcpListener listener = (TcpListener)ar.AsyncState;
            // A new connection closes and replaces any earlier client, so only the most recent
            // connection is read from.
            // Once the server is stopped the pending accept ends with no client to take.
            try
            {
                clientDcs?.tcp.Close();
                clientDcs = new ServerClient(listener.EndAcceptTcpClient(ar));
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            
            // Accepting is re-armed after each connection so that a restarted client can
            // reconnect.
            StartListening();

         
        }



        //check whether DCS is connected
        private static bool IsConnected(TcpClient c)
        {
            try
            {
                if (c != null && c.Client != null && c.Client.Connected)
                {
                    // A socket that is readable but peeks zero bytes has been closed by the peer,
                    // so it is reported as disconnected.
                    if (c.Client.Poll(0, SelectMode.SelectRead))
                    {
                        return !(c.Client.Receive(new byte[1], SocketFlags.Peek) == 0);
                    }
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }


        //Send command to client DCS.
        public static void Broadcast(string data, ServerClient c1)
        {
            // Send errors are swallowed, so a broken client does not interrupt command handling.
            try
            {
                StreamWriter writer = new StreamWriter(c1.tcp.GetStream());
                writer.WriteLine(data);
                writer.Flush();
              
            }
            catch (Exception)
            {

               
            }
        }


        //incoming data
        private static void OnIncomingData(ServerClient c, string data)
        {
            // Each line holds one complete JSON state, and it replaces mainData as a whole.
            VoiceAttackPlugin.mainData = JsonConvert.DeserializeObject<AircraftData>(data);
        }

        //socket loop
        public static void SocketLoop()
        {
            if (!serverStarted)
                return;
            if (clientDcs == null)
                return;

            if (!IsConnected(clientDcs.tcp))
            {
                clientDcs.tcp.Close();
              
                return;
            }

            NetworkStream stream = clientDcs.tcp.GetStream();
            if (stream.DataAvailable)
            {
               string data = clientDcs.reader.ReadLine();

                if (data != null)
                    OnIncomingData(clientDcs, data);
                
            }
        }


    }
    public  class ServerClient
    {
        public TcpClient tcp;
        public string clientName;
        // One reader per connection, so that what it has buffered past a line is read next.
        public StreamReader reader;
        public ServerClient(TcpClient clientSocket)
        {
            clientName = "DCS";
            tcp = clientSocket;
            reader = new StreamReader(clientSocket.GetStream(), true);
        }


        //No Method or property are currently required within this class.

    
    }

}
