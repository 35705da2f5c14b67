using System;

namespace WelmeVex.Platform.Mvc
{
    /// <summary>
    /// A control that carries the id under which the controller finds it.
    /// </summary>
    public interface IDefaultAttributesHtmlContent
    {
        String ID { get; set; }
    }
}
