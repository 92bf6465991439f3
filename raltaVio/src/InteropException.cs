/*
 * Defines a base exception whose constructors are all protected, so instances can only be created
 * through derived exception types.
 */
namespace raltaVio
{
    public class InteropException : System.Exception
    {
        /// <summary>
        /// Restores an exception from serialized data by handing it straight to the base
        /// constructor.
        /// </summary>
        protected InteropException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        protected InteropException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        protected InteropException(string message)
            : base(message)
        {
        }

        protected InteropException()
        {
        }
    }
}
