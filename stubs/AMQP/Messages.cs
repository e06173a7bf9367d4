// Stands in for the game's AMQP client library (namespace AMQP): the messages. Sending hands them
// on to RabbitMQ.Client through Client; replies and pushes come back through the frame thread.
using System;

namespace AMQP
{
	// A message published to Client.CommunicationExchange (routing key: the code), no reply expected.
	public class OutboundMessage
	{
		public readonly string Code;
		public string DataAsString { get; private set; }
		internal Action<OutboundMessage> failed;

		public OutboundMessage(string code, object _, string json)
		{
			Code = code;
			DataAsString = json;
		}

		public OutboundMessage OnFailed(Action<OutboundMessage> action)
		{
			failed = action;
			return this;
		}

		internal virtual string Exchange { get { return Client.CommunicationExchange ?? ""; } }
		internal virtual string RoutingKey { get { return Code; } }

		public void Send()
		{
			Client.Instance.Publish(this);
		}
	}

	// A message that waits for a reply (matched by CorrelationId) for 10 s.
	public class Request : OutboundMessage
	{
		public string CorrelationId { get; internal set; }
		internal Action<Request, Reply> replied;

		public Request(string code, object _, string json) : base(code, _, json) { }

		public Request OnReply(Action<Request, Reply> action)
		{
			replied = action;
			return this;
		}

		public new Request OnFailed(Action<OutboundMessage> action)
		{
			base.OnFailed(action);
			return this;
		}
	}

	// A request to the default exchange with routing key "login" (login and registration).
	public class Login : Request
	{
		public Login(string code, object _, string json) : base(code, _, json) { }

		internal override string Exchange { get { return ""; } }
		internal override string RoutingKey { get { return "login"; } }
	}

	// A message that arrived in the inbox: a server push (no CorrelationId), its Type the code.
	public class InboundMessage
	{
		public readonly string Code;
		public string DataAsString { get; private set; }

		public InboundMessage(string code, string data)
		{
			Code = code;
			DataAsString = data;
		}
	}

	// A message that arrived in the inbox with the CorrelationId of a waiting request.
	public class Reply : InboundMessage
	{
		public Reply(string code, string data) : base(code, data) { }
	}
}
