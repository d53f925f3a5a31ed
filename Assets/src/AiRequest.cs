/*
 * Carries one AI request: its type, the sender and a number.
 */
using UnityEngine;

public class AiRequest {

	/// <summary>
	/// The callers shown here put the sender's current health fraction in this field.
	/// </summary>
	public float RequestData { get; set; }
	public AiRequestTypes RequestType { get; set; }
	public CharacterAiBehaviour RequestSender { get; set; }
}
