/*
 * Builds a debug message that is logged inside a Unity rich-text color tag. It is white unless a
 * color property is read first.
 */
using UnityEngine;

/// <summary>
/// Short colored debug log: D.Plain("text").Red.Log().
/// </summary>
public static class D
{
    public class Message
    {
        private readonly string _text;
        private string _color = "white";

        public Message(string text)
        {
            _text = text;
        }

        public Message Red => Colored("red");

        public Message Green => Colored("green");

        public Message Blue => Colored("blue");

        public void Log()
        {
            Debug.Log($"<color={_color}>{_text}</color>");
        }

        /// <summary>
        /// Changes this message and returns it, so chained colors overwrite each other and the last
        /// one read is used.
        /// </summary>
        private Message Colored(string color)
        {
            _color = color;
            return this;
        }
    }

    public static Message Plain(string text)
    {
        return new Message(text);
    }
}
