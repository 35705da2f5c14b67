/*
 * Sends text to an OpenAI chat model for Korean-English translation, organizing, summarizing or
 * free-form questions, and returns the reply text. All five methods share one chat client
 * configured from application settings and follow the same steps: build a message list, call
 * CompleteChat synchronously, append the reply, and scan the list for the last assistant message
 * that has content. The summary and question calls also record the request and the reply through
 * the data-access object. An exception is logged and its message is returned in place of a reply.
 */
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;

using Microsoft.AspNetCore.Mvc.Rendering;

using OpenAI;
using OpenAI.Chat;
using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// OpenAI 서비스 시스템 Business-Logic Layer입니다.
    /// </summary>
    public class OpenAIBiz
    {
        /// <summary>
        /// Built when the object is created, from the model name, API key and endpoint in
        /// application settings; an endpoint string that is not a valid URI makes construction
        /// throw.
        /// </summary>
        ChatClient client = new ChatClient(model: AppSettings.OpenAIModel, credential: new System.ClientModel.ApiKeyCredential(AppSettings.OpenAIKey), options: new OpenAIClientOptions { Endpoint = new Uri(AppSettings.OpenAIEndpoint) });
        private OpenAIDac cOpenAIDac = new OpenAIDac();
        public string KoreanConvertEnglishtranslation(string Msg)
        {
            string resultStr = string.Empty;
            try
            {
                // The input text is placed as an assistant message, and the instruction to
                // translate Korean into English follows as the user message.
                var messages = new List<ChatMessage>
                {
                    new AssistantChatMessage(Msg),
                    new UserChatMessage("한글을 영어로 번역"),
                };
                // Blocking call; the method waits here for the model's reply.
                var completion = client.CompleteChat(messages);
                messages.Add(new AssistantChatMessage(completion));
                // Scans every message and keeps the first content part of the last assistant
                // message that has any. For [input as assistant, instruction as user, reply as
                // assistant], resultStr is set to the input, then overwritten by the reply; if the
                // reply carried no content, the input text comes back unchanged.
                foreach (var message in messages)
                {
                    switch (message)
                    {
                        case UserChatMessage user:
                            break;

                        case AssistantChatMessage assistant when assistant.Content.Count > 0:
                            resultStr = assistant.Content[0].Text;
                            break;
                        default:

                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                // A failure is reported by returning the exception message as the result string,
                // after logging it.
                return ex.Message.ToString();
            }
            return resultStr;
        }
        /// <summary>
        /// Same flow as the Korean-to-English method with the instruction reversed; the input again
        /// goes in as an assistant message.
        /// </summary>
        public string EnglishConverKoreanttranslation(string Msg)
        {
            string resultStr = string.Empty;
            try
            {
                var messages = new List<ChatMessage>
                {
                    new AssistantChatMessage(Msg),
                    new UserChatMessage("영어를 한글로 번역"),
                };
                var completion = client.CompleteChat(messages);
                messages.Add(new AssistantChatMessage(completion));
                foreach (var message in messages)
                {
                    switch (message)
                    {
                        case UserChatMessage user:
                            break;

                        case AssistantChatMessage assistant when assistant.Content.Count > 0:
                            resultStr = assistant.Content[0].Text;
                            break;
                        default:

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return ex.Message.ToString();
            }
            return resultStr;
        }
        /// <summary>
        /// Same flow with an instruction to organize the content; no request or response is
        /// recorded.
        /// </summary>
        public string ContentArrangement(string Msg)
        {
            string resultStr = string.Empty;
            try
            {
                var messages = new List<ChatMessage>
                {
                    new AssistantChatMessage(Msg),
                    new UserChatMessage("내용 정리"),
                };
                var completion = client.CompleteChat(messages);
                messages.Add(new AssistantChatMessage(completion));
                foreach (var message in messages)
                {
                    switch (message)
                    {
                        case UserChatMessage user:
                            break;

                        case AssistantChatMessage assistant when assistant.Content.Count > 0:
                            resultStr = assistant.Content[0].Text;
                            break;
                        default:

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return ex.Message.ToString();
            }
            return resultStr;
        }
        public string ContentSummary(int UserNo,string Msg)
        {
            string resultStr = string.Empty;
            // The request is recorded before the API call, so it is stored even when the call
            // fails.
            cOpenAIDac.InsertOpenAI(UserNo, (int)EumCodeType.OpenAIType.Request, Msg);
            try
            {
                var messages = new List<ChatMessage>
                {
                    new AssistantChatMessage(Msg),
                    new UserChatMessage("내용 요약"),
                };
                var completion = client.CompleteChat(messages);
                messages.Add(new AssistantChatMessage(completion));
                foreach (var message in messages)
                {
                    switch (message)
                    {
                        case UserChatMessage user:
                            break;

                        case AssistantChatMessage assistant when assistant.Content.Count > 0:
                            resultStr = assistant.Content[0].Text;
                            break;
                        default:

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                // Returning here skips the response record, leaving only the request row for a
                // failed call.
                return ex.Message.ToString();
            }
            // Records the extracted text, which may be the input itself when the reply had no
            // content.
            cOpenAIDac.InsertOpenAI(UserNo, (int)EumCodeType.OpenAIType.Response, resultStr);
            return resultStr;
        }
        public string ContentQna(int UserNo, string Msg)
        {
            string resultStr = string.Empty;
            cOpenAIDac.InsertOpenAI(UserNo, (int)EumCodeType.OpenAIType.Request, Msg);
            try
            {
                // Unlike the other methods, the input is sent as the only message and as a user
                // message, with no instruction.
                var messages = new List<ChatMessage>
                {
                    new UserChatMessage(Msg),
                };
                var completion = client.CompleteChat(messages);
                messages.Add(new AssistantChatMessage(completion));
                // With no assistant message ahead of the reply, resultStr stays empty unless the
                // reply has content.
                foreach (var message in messages)
                {
                    switch (message)
                    {
                        case UserChatMessage user:
                            break;

                        case AssistantChatMessage assistant when assistant.Content.Count > 0:
                            resultStr = assistant.Content[0].Text;
                            break;
                        default:

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return ex.Message.ToString();
            }
            cOpenAIDac.InsertOpenAI(UserNo, (int)EumCodeType.OpenAIType.Response, resultStr);
            return resultStr;
        }
    }
}
