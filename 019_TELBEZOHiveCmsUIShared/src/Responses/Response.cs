/*
 * Carries a result kind and a message, where Type and ResponseType are two names for one stored
 * value.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Responses
{
    public class Response
    {
        public ResponseType Type { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Leaves Type at the default of ResponseType and Message null, for setting by property.
        /// </summary>
        public Response()
        {
        }

        public Response(ResponseType type, string message)
        {
            Type = type;
            Message = message;
        }

        /// <summary>
        /// The same as <see cref="Type"/>.
        /// </summary>
        public ResponseType ResponseType
        {
            get => Type;
            set => Type = value;
        }
    }
}
