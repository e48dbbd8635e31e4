using System;

namespace SceneEditor.Proxy.Editor
{
    /// <summary>
    /// Marks a Trigger field holding a message id; true for the in message, false for the out one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TriggerMessageIdAttribute : Attribute
    {
        public TriggerMessageIdAttribute(bool isIn)
        {
        }
    }

    /// <summary>
    /// Marks a Trigger field holding the argument format of the in (true) or out (false) message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TriggerMessageFormat : Attribute
    {
        public TriggerMessageFormat(bool isIn)
        {
        }
    }
}
