// Stand-in for OpenAI's chat completions endpoint (POST /v1/chat/completions) that OpenAIBiz reaches
// through the OpenAI SDK. It needs a bearer key (401 otherwise) and a model and messages (400
// otherwise). The answer is worked out from the messages, not by a model: with an assistant text and
// a user instruction it gives "<instruction>: <text>", with only a user question it gives
// "Answer to: <question>"; the usage counts are the characters of the prompt and of the answer.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServiceStandIn
{
    public static class OpenAIChat
    {
        public static async Task Completions(HttpContext context)
        {
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            string authorization = context.Request.Headers["Authorization"].ToString();
            JsonNode request;
            try
            {
                request = JsonNode.Parse(body);
            }
            catch (JsonException)
            {
                request = null;
            }
            string model = request?["model"]?.ToString() ?? "";
            JsonArray messages = request?["messages"] as JsonArray;
            if (!authorization.StartsWith("Bearer ") || authorization.Length == 7)
            {
                await Error(context, body, 401, "invalid_api_key", "Incorrect API key provided.");
                return;
            }
            if (model == "" || messages == null || messages.Count == 0)
            {
                await Error(context, body, 400, "invalid_request", "model and messages are required.");
                return;
            }
            string text = string.Join(" ", messages.Where(m => m?["role"]?.ToString() == "assistant").Select(Content));
            string instruction = string.Join(" ", messages.Where(m => m?["role"]?.ToString() == "user").Select(Content));
            string content = text.Length > 0 ? instruction + ": " + text : "Answer to: " + instruction;
            JsonObject answer = new JsonObject
            {
                ["id"] = "chatcmpl-" + (uint)body.GetHashCode(),
                ["object"] = "chat.completion",
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["model"] = model,
                ["choices"] = new JsonArray(new JsonObject
                {
                    ["index"] = 0,
                    ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = content, ["refusal"] = null },
                    ["logprobs"] = null,
                    ["finish_reason"] = "stop"
                }),
                ["usage"] = new JsonObject
                {
                    ["prompt_tokens"] = text.Length + instruction.Length,
                    ["completion_tokens"] = content.Length,
                    ["total_tokens"] = text.Length + instruction.Length + content.Length
                }
            };
            await Mailplug.Reply(context, "OpenAI", body, answer);
        }

        /// <summary>
        /// A message's text, whether sent as a string or as a list of text parts.
        /// </summary>
        private static string Content(JsonNode message)
        {
            JsonNode content = message["content"];
            if (content is JsonArray parts)
                return string.Join("", parts.Select(part => part?["text"]?.ToString() ?? ""));
            return content?.ToString() ?? "";
        }

        private static async Task Error(HttpContext context, string body, int status, string code, string message)
        {
            context.Response.StatusCode = status;
            await Mailplug.Reply(context, "OpenAI", body, new JsonObject
            {
                ["error"] = new JsonObject { ["message"] = message, ["type"] = "invalid_request_error", ["param"] = null, ["code"] = code }
            });
        }
    }
}
