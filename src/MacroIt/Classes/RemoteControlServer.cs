/*
 * Runs a loopback TCP server on a background thread that turns received text into command events,
 * and provides a client that sends one command string. StartServer stores the port and starts
 * ThreadProc, which serves one connection at a time and raises OnCommand for each chunk it reads.
 * StopServer sets the StopIt flag, stops the listener and aborts the thread. Running and StopIt
 * are shared between the caller's thread and the server thread.
 */
namespace MacroIt.Classes
{
	using System;
	using System.Net.Sockets;
	using System.Net;
	using System.Threading;
	using System.Text;

	public class RemoteControlServer
	{
		public TcpListener listener;
		public Thread thread;
		public int Port = 1000;
		public IPAddress localAddr = IPAddress.Parse("127.0.0.1");
		public Boolean Running = false;
		private Boolean StopIt = false;

		public RemoteControlServer()
		{	
		}

		public delegate void RemoteControlServerDelegate(object sender, RemoteControlServerEventArgs e);
		/// <summary>
		/// Raised on the server thread, not on the thread that called StartServer.
		/// </summary>
		public event RemoteControlServerDelegate OnCommand;
		private void Do_OnCommand(RemoteControlServer mServer, String mCommand)
		{
			if(OnCommand == null)
				return;

			OnCommand(mServer, new RemoteControlServerEventArgs(mServer, mCommand));
		}

		public class RemoteControlServerEventArgs : EventArgs
		{
			public RemoteControlServer Server;
			public String Command;

			public RemoteControlServerEventArgs(RemoteControlServer mServer, String mCommand)
			{
				Server = mServer;
				Command = mCommand;
			}
		}


		public void ThreadProc()
		{
			try
			{
				StopIt = false;
				// Port is read here on the new thread, which is why StartServer assigns it before
				// starting the thread.
				listener = new TcpListener(localAddr, Port);
				listener.Start();

				Running = true;
				Int32 i;
				Byte[] bytes = new Byte[256];
				String data = null;

				while(true)
				{
					if(StopIt)
						break;

					// This blocks until a client connects; listener.Stop in StopServer makes it
					// throw, which ends the loop through the outer catch.
					TcpClient client = listener.AcceptTcpClient();
					try
					{
						data = null;

						NetworkStream stream = client.GetStream();

						if(StopIt)					
							break;					

						// Each Read becomes its own command, so a 300-byte message arrives as two
						// events of 256 and 44 characters.
						while ((i = stream.Read(bytes, 0, bytes.Length))!=0) 
						{
							if(StopIt)
								break;

							data = System.Text.Encoding.ASCII.GetString(bytes, 0, i);
							data = data.ToUpper();
							Do_OnCommand(this, data);
						}
					}
					catch (Exception)
					{
						// A client that resets, or a command handler that throws, ends only this
						// connection; the server goes on listening.
					}
					finally
					{
						client.Close();
					}
				}
			}

			catch (Exception)
			{
				StopServer();
			}
		}

		public void StartServer(Int32 mPort)
		{
			try
			{
				Port = mPort;

				thread = new Thread(new ThreadStart(this.ThreadProc));
				thread.Start(); 
			}
			catch(Exception)
			{
				StopServer();
			}
		}

		public void StopServer()
		{
			try
			{
				Running = false;
				StopIt = true;
				// If the server was never started, listener or thread is null; the catch then
				// still leaves Running false.
				listener.Stop();
				thread.Abort();
			}
			catch(Exception)
			{
				Running = false;
			}
		}
	}

	public class RemoteControlClient
	{
		public String Server = "";
		public Int32 Port = 1000;
		public String Command = "";

		public RemoteControlClient(String mServer, Int32 mPort, String mCommand)
		{
			try
			{
				Server = mServer;
				Port = mPort;
				Command = mCommand;
			}
			catch(Exception)
			{
			}
		}

		public void StartClient()
		{
			Thread thread = new Thread(new ThreadStart(this.ThreadProc));
			thread.Start(); 
		}
		
		public void ThreadProc()
		{
			try
			{
				// The constructor connects to the server; the command is sent as ASCII, and no
				// reply is read.
				using (TcpClient client = new TcpClient(Server, Port))
				{
					Byte[] data = Encoding.ASCII.GetBytes(Command);

					NetworkStream stream = client.GetStream();
					stream.Write(data, 0, data.Length);
					stream.Close();
				}
			}

			catch (Exception)
			{
			}
		}
	}
	
}
