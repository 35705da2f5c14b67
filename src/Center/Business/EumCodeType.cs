namespace WelmeVex.Platform.Center.Business
{
    public class EumCodeType
    {
        /// <summary>
        /// Kind of a stored OpenAI row.
        /// </summary>
        public enum OpenAIType
        {
            Request,
            Response
        }
    }
}
