using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the app store's answer to the Java activity's doPay, sent to the "EventListener"
/// object by name, and calls the callback registered for that pay code once.
/// </summary>
public class EventListener : MonoBehaviour
{
	public delegate void Callback(ProductName productName);

	class PayEvent
	{
		public ProductName productName;
		public Callback success;
		public Callback failed;
		public Callback cancel;
	}

	private static Dictionary<string, PayEvent> events = new Dictionary<string, PayEvent>();

	/// <summary>
	/// Refuses a payment while another one with the same pay code is waiting for its answer.
	/// </summary>
	public static bool AddEvent(ProductName productName, string payCode, Callback success, Callback failed, Callback cancel)
	{
		if (events.ContainsKey(payCode)) {
			return false;
		}
		PayEvent payEvent = new PayEvent();
		payEvent.productName = productName;
		payEvent.success = success;
		payEvent.failed = failed;
		payEvent.cancel = cancel;
		events.Add(payCode, payEvent);
		return true;
	}

	private static PayEvent Take(string payCode)
	{
		PayEvent payEvent;
		if (payCode != null && events.TryGetValue(payCode, out payEvent)) {
			events.Remove(payCode);
			return payEvent;
		}
		return null;
	}

	void PaySucceeded(string payCode)
	{
		PayEvent payEvent = Take(payCode);
		if (payEvent != null && payEvent.success != null) {
			payEvent.success(payEvent.productName);
		}
	}

	void PayFailed(string payCode)
	{
		PayEvent payEvent = Take(payCode);
		Debug.Log("Pay failed: " + payCode);
		if (payEvent != null && payEvent.failed != null) {
			payEvent.failed(payEvent.productName);
		}
	}

	void PayCanceled(string payCode)
	{
		PayEvent payEvent = Take(payCode);
		if (payEvent != null && payEvent.cancel != null) {
			payEvent.cancel(payEvent.productName);
		}
	}
}
