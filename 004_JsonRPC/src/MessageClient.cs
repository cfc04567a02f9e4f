/*
 * Wraps a TCP socket as an event-driven client that connects asynchronously from its constructor,
 * keeps one receive posted at a time, and sends strings as UTF-8. The connect result sets
 * isConnected, which gates both Send and the receive loop. Each completed receive posts the next
 * receive, then decodes its own bytes and raises OnMessageReceived. A zero-byte read disconnects
 * and raises OnDisconnected with false, while a failed send closes the socket and raises it with
 * true.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace JsonRPC
{
	public class MessageClient : IDisposable
	{
		public delegate void DisconnectedHandler(object sender, bool disconnectedByError);
		public delegate void ConnectedHandler(object sender);
		public delegate void ConnectingFailedHandler(object sender);
		public delegate void MessageReceivedHandler(object sender, string message);

		public event DisconnectedHandler OnDisconnected;
		public event ConnectedHandler OnConnected;
		public event ConnectingFailedHandler OnConnectingFailed;
		public event MessageReceivedHandler OnMessageReceived;

		private Socket socket;
		private IPEndPoint hostEndPoint;
		/// <summary>
		/// Read each time a receive is posted, because every receive gets a newly allocated buffer,
		/// so a change applies only to later receives.
		/// </summary>
		public int ReceiveBufferLength = 10240;
		/// <summary>
		/// Set by OnConnect and cleared by ProcessError and Disconnect; while false, Send throws
		/// and completed receives are dropped.
		/// </summary>
		private bool isConnected;

		public MessageClient(string hostName, int port)
		{
			IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
			IPAddress[] addressList = hostEntry.AddressList;
			// Uses the last address DNS returns, and the socket's address family follows it; an
			// empty address list throws here.
			hostEndPoint = new IPEndPoint(addressList[addressList.Length - 1], port);

			socket = new Socket(hostEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			Connect();
		}

		internal void Connect()
		{
			SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
			socketEventArg.UserToken = socket;
			socketEventArg.RemoteEndPoint = hostEndPoint;
			socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnConnect);
			// ConnectAsync returns false when it finished synchronously, and Completed is not
			// raised then, so the handler is called directly; the same pattern is used for every
			// receive.
			if (socket.ConnectAsync(socketEventArg) == false)
				OnConnect(socket, socketEventArg);
		}

		private void OnConnect(object sender, SocketAsyncEventArgs args)
		{
			isConnected = args.SocketError == SocketError.Success;

			switch (args.SocketError)
			{
				case SocketError.Success:
					// start receiving 
					SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
					byte[] buffer = new byte[ReceiveBufferLength];
					socketEventArg.SetBuffer(buffer, 0, buffer.Length);
					socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceive);

					if (socket.ReceiveAsync(socketEventArg) == false)
						Receive(socketEventArg);

					// call Connected callback
					if (OnConnected != null)
						OnConnected(this);
					break;
				default:
					// call Connecting Failed callback
					if (OnConnectingFailed != null)
						OnConnectingFailed(this);
					break;
			}
		}

		private void OnReceive(object sender, SocketAsyncEventArgs args)
		{
			Receive(args);
		}

		private void OnSend(object sender, SocketAsyncEventArgs args)
		{
			if (args.SocketError != SocketError.Success)
				ProcessError(args);
		}

		private void ProcessError(SocketAsyncEventArgs args)
		{
			// Only send arguments reach this method, and Send is what stores the socket in
			// UserToken.
			Socket socket = args.UserToken as Socket;
			if (socket.Connected)
			{
				try
				{
					// A failing Shutdown is ignored, so the socket is still closed and the
					// disconnect is still reported.
					socket.Shutdown(SocketShutdown.Both);
				}
				catch (Exception)
				{
				}
				finally
				{
					if (socket.Connected)
						socket.Close();
				}
			}

			isConnected = false;

			// call Disconnected Callback with error
			if (OnDisconnected != null)
				OnDisconnected(this, true);
		}

		public void Send(string message)
		{
			if (isConnected)
			{
				byte[] buffer = Encoding.UTF8.GetBytes(message);

				SocketAsyncEventArgs sendEventArgs = new SocketAsyncEventArgs();
				sendEventArgs.SetBuffer(buffer, 0, buffer.Length);
				sendEventArgs.UserToken = socket;
				sendEventArgs.RemoteEndPoint = hostEndPoint;
				sendEventArgs.Completed += new EventHandler<SocketAsyncEventArgs>(OnSend);
				socket.SendAsync(sendEventArgs);
				return;
			}
			else
			{
				// 10057 is the Winsock not-connected error code.
				throw new SocketException(10057);
			}

		}

		private void Receive(SocketAsyncEventArgs args)
		{
			if (isConnected)
			{
				// check if the remote host closed the connection
				if (args.BytesTransferred == 0)
				{
					try
					{
						// Errors are swallowed so that OnDisconnected is still raised, with false
						// meaning no error.
						Disconnect();
					}
					catch
					{
					}
					if (OnDisconnected != null)
						OnDisconnected(this, false);
					return;
				}
				else
				{
					// start receiving 
					SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
					byte[] buffer2 = new byte[ReceiveBufferLength];
					socketEventArg.SetBuffer(buffer2, 0, buffer2.Length);
					socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceive);

					// The next receive is posted before this chunk is handled, and it uses a
					// separate buffer, so new data cannot overwrite the bytes decoded below.
					bool pending = socket.ReceiveAsync(socketEventArg);

					string text = Encoding.UTF8.GetString(args.Buffer, args.Offset, args.BytesTransferred);

					// call Message Received Callback
					if (OnMessageReceived != null)
						OnMessageReceived(this, text);

					// A synchronous completion is handled only after the current chunk has been
					// raised, which keeps chunks in order.
					if (pending == false)
						Receive(socketEventArg);
				}
			}
		}

		internal void Disconnect()
		{
			if (socket.Connected)
				socket.Disconnect(false);
			isConnected = false;
		}

		public void Dispose()
		{
			// Close runs only while connected; otherwise the socket is left as it is.
			if (socket.Connected)
				socket.Close();
		}
	}
}
