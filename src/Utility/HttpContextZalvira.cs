/*
 * Accepts a request when its remote address starts with one of two fixed IPv4 prefixes, or
 * otherwise only when that address is loopback.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace WelmeVex.Platform.Utility
{
    public class HttpContextZalvira
    {
        // 운영서버에서 로컬로 붙은 IP정보 문제로 인한 소스 추가
        public bool GetHttpContextZalvira(HttpContext Context)
        {
            string ipAddress = Context.Connection.RemoteIpAddress.ToString();

            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                ipAddress = Context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress?.ToString();
            }

            // Text prefixes match only IPv4 strings, so an IPv6 or IPv4-mapped IPv6 address falls
            // through to the loopback check.
            if (ipAddress.StartsWith("203.0.113.") || ipAddress.StartsWith("10.119.0."))
            {
                return true;
            }
            else
            {
                return Context.Connection.RemoteIpAddress != null && System.Net.IPAddress.IsLoopback(Context.Connection.RemoteIpAddress);
            }
        }
    }
}
