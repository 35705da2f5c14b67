/*
 * Tells the server the browser's time zone: UserInfoHelper reads the offset from UTC, in minutes
 * (540 for UTC+9), from the oTimeZoneOffset cookie.
 */
document.cookie = "oTimeZoneOffset=" + (-new Date().getTimezoneOffset()) + "; path=/";
