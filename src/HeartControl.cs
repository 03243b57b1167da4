/*
 * Records one sent request: recipient id, request type name and UTC send time, which can be
 * refreshed.
 */
using System;

public class HeartControl
{
    public string ReceiverId { get; private set; }
    public string Type { get; private set; }
    public string Timestamp { get; set; }

    public HeartControl(string receiverId, string type, string timestamp)
    {
        this.ReceiverId = receiverId;
        this.Type = type;
        this.Timestamp = timestamp;
    }
}
