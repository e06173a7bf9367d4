// Stands in for the game's AMQP client library (namespace AMQP): the client, handing the messaging
// on to RabbitMQ.Client. One connection with an exclusive server-named queue (the inbox) that it
// consumes; every callback runs through the SynchronizationContext captured at Connect.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace AMQP
{
	public class Client
	{
		public static readonly Client Instance = new Client();
		public static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(10);

		public static string CommunicationExchange = "";
		public static bool IsConnectedToInternet = true;
		public static bool ShouldDisconnect;
		public static Action OnDisconnection;
		public static Action onUnableToConnect;
		// Messages not yet published (none stay: Send publishes at once), and requests waiting for a reply
		// (by CorrelationId): null until connected.
		public static List<OutboundMessage> Unsent;
		public static Dictionary<string, Request> Unreplied;

		static readonly Dictionary<string, Action<InboundMessage>> handlers = new Dictionary<string, Action<InboundMessage>>();

		readonly object gate = new object();
		int attempt;
		IConnection connection;
		IModel publisher;
		string inbox;
		SynchronizationContext context;

		Client()
		{
			AppDomain.CurrentDomain.ProcessExit += delegate { Abort(Detach()); };
		}

		public bool IsConnected
		{
			get { lock (gate) return connection != null && connection.IsOpen; }
		}

		// One handler a code: the last one registered wins.
		public static void On(string code, Action<InboundMessage> handler)
		{
			lock (handlers) handlers[code] = handler;
		}

		// Closes an open connection quietly (no OnDisconnection), then connects on a background thread.
		public void Connect(Settings settings, Action onConnected)
		{
			SynchronizationContext ctx = SynchronizationContext.Current;
			int me;
			lock (gate)
			{
				me = ++attempt;
				context = ctx;
			}
			IConnection old = Detach();
			Task.Run(() =>
			{
				Abort(old);
				Open(settings, onConnected, me, ctx);
			});
		}

		// Closes the connection as a lost connection would: OnDisconnection runs.
		public void Disconnect()
		{
			IConnection current;
			lock (gate) current = connection;
			Abort(current);
		}

		IConnection Detach()
		{
			lock (gate)
			{
				IConnection old = connection;
				connection = null;
				publisher = null;
				return old;
			}
		}

		static void Abort(IConnection conn)
		{
			if (conn != null) conn.Abort(TimeSpan.FromSeconds(2));
		}

		void Open(Settings settings, Action onConnected, int me, SynchronizationContext ctx)
		{
			IConnection conn = null;
			try
			{
				conn = settings.Factory().CreateConnection("game client");
				conn.ConnectionShutdown += (sender, e) => Lost(conn);
				IModel consumerChannel = conn.CreateModel();
				string queue = consumerChannel.QueueDeclare("", false, true, true, null).QueueName;
				var consumer = new EventingBasicConsumer(consumerChannel);
				consumer.Received += (sender, e) => Deliver(e, ctx);
				consumerChannel.BasicConsume(queue, true, consumer);
				lock (gate)
				{
					if (me != attempt)
					{
						conn.Abort();
						return;
					}
					if (!conn.IsOpen) throw new InvalidOperationException("connection closed while opening");
					connection = conn;
					publisher = conn.CreateModel();
					inbox = queue;
					if (Unsent == null) Unsent = new List<OutboundMessage>();
					if (Unreplied == null) Unreplied = new Dictionary<string, Request>();
				}
				Post(ctx, onConnected);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("AMQP: unable to connect to " + settings.host + ":" + settings.port + ": " + e.Message);
				if (conn != null) conn.Abort();
				bool current;
				lock (gate) current = me == attempt;
				if (current) Post(ctx, () => { if (onUnableToConnect != null) onUnableToConnect(); });
			}
		}

		void Lost(IConnection conn)
		{
			SynchronizationContext ctx;
			lock (gate)
			{
				if (connection != conn) return; // replaced by a new Connect, or closed at app exit
				connection = null;
				publisher = null;
				ctx = context;
			}
			Post(ctx, () => { if (OnDisconnection != null) OnDisconnection(); });
		}

		void Deliver(BasicDeliverEventArgs e, SynchronizationContext ctx)
		{
			IBasicProperties props = e.BasicProperties;
			string data = Encoding.UTF8.GetString(e.Body.Span);
			string code = props.Type;
			if (string.IsNullOrEmpty(props.CorrelationId))
			{
				Post(ctx, () =>
				{
					Action<InboundMessage> handler;
					lock (handlers) handlers.TryGetValue(code ?? "", out handler);
					if (handler != null) handler(new InboundMessage(code, data));
					else Console.Error.WriteLine("AMQP: no handler for push " + code);
				});
				return;
			}
			Request request = Take(props.CorrelationId);
			if (request != null)
				Post(ctx, () => { if (request.replied != null) request.replied(request, new Reply(code, data)); });
		}

		Request Take(string correlationId)
		{
			lock (gate)
			{
				Request request;
				if (Unreplied == null || !Unreplied.TryGetValue(correlationId, out request)) return null;
				Unreplied.Remove(correlationId);
				return request;
			}
		}

		internal void Publish(OutboundMessage message)
		{
			var request = message as Request;
			SynchronizationContext ctx;
			bool sent = false;
			lock (gate)
			{
				ctx = context ?? SynchronizationContext.Current;
				if (connection != null && connection.IsOpen)
				{
					try
					{
						if (publisher == null || publisher.IsClosed) publisher = connection.CreateModel();
						IBasicProperties props = publisher.CreateBasicProperties();
						props.Type = message.Code;
						props.ReplyTo = inbox;
						if (request != null)
						{
							request.CorrelationId = Guid.NewGuid().ToString();
							props.CorrelationId = request.CorrelationId;
							Unreplied[request.CorrelationId] = request;
						}
						publisher.BasicPublish(message.Exchange, message.RoutingKey, props, Encoding.UTF8.GetBytes(message.DataAsString ?? ""));
						sent = true;
					}
					catch (Exception e)
					{
						Console.Error.WriteLine("AMQP: publish of " + message.Code + " failed: " + e.Message);
						if (request != null) Unreplied.Remove(request.CorrelationId);
					}
				}
			}
			if (!sent)
				Post(ctx, () => { if (message.failed != null) message.failed(message); });
			else if (request != null)
				Task.Delay(ReplyTimeout).ContinueWith(_ =>
				{
					if (Take(request.CorrelationId) != null)
						Post(ctx, () => { if (request.failed != null) request.failed(request); });
				});
		}

		static void Post(SynchronizationContext ctx, Action action)
		{
			if (action == null) return;
			if (ctx != null) ctx.Post(_ => action(), null);
			else action();
		}
	}
}
