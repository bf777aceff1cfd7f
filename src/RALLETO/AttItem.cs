using System;

namespace RALLETO
{
    /// <summary>
    /// Structure representing attribute information.
    /// </summary>
    public class AttItem
    {
        /// <summary>
        /// All three properties are set once in the constructor and cannot change afterwards.
        /// </summary>
        public string Text { get; private set; }
        public decimal Value { get; private set; }
        public byte Code { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AttItem"/>.
        /// </summary>
        /// <param name="text">The attribute display text.</param>
        /// <param name="value">The attribute value.</param>
        /// <param name="code">The attribute code.</param>
        public AttItem(string text, decimal value, byte code)
        {
            Text = text;
            Value = value;
            Code = code;
        }
        /// <summary>
        /// Gets the formatted text.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The display text alone is returned, so list controls that call ToString show only
            // the text while the value and code stay attached to the item.
            return Text;
        }
    }
}
