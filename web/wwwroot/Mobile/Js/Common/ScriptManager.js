/*
 * Client side of the update panels and the history points that CCController emits.
 *
 * window.Sys._welmevex_platform_update_panel_trigger(panelID, triggerID, url) posts the panel's
 * form with the panel and trigger ids; the answer is the JSON of CCController's
 * UpdatePanelJsonResult, whose panels replace the ones on the page (their scripts run again).
 *
 * window.Sys._welmevex_platform_add_history_item(data) puts the history data into the address
 * hash; going back or forth to a hash posts it to the page as the navigation of the panel id
 * "ScriptManager", which raises the page's OnNavigate.
 */
(function ($) {
    var Sys = window.Sys = window.Sys || {};
    var currentHistory = window.location.hash.replace(/^#/, "");

    function post(form, url, panelID, triggerID) {
        var data = form.length > 0 ? form.serializeArray() : [];

        data.push({ name: "_welmevex_platform_update_panel_id_", value: panelID });
        data.push({ name: "_welmevex_platform_update_panel_trigger_id_", value: triggerID });

        $.ajax({
            type: "POST",
            url: url,
            data: $.param(data),
            dataType: "json",
            success: update
        });
    }

    function update(result) {
        if (result.hasException) {
            window.alert(result.errorMessage);
            return;
        }

        for (var i = 0; i < result.updatePanels.length; i++) {
            $("#" + result.updatePanels[i]).replaceWith(result.listOfHtmlContents[i]);
        }
    }

    Sys._welmevex_platform_update_panel_trigger = function (panelID, triggerID, url) {
        post($("#" + panelID).closest("form"), url, panelID, triggerID);
    };

    Sys._welmevex_platform_add_history_item = function (data) {
        currentHistory = data;
        window.location.hash = data;
    };

    $(window).bind("hashchange", function () {
        var data = window.location.hash.replace(/^#/, "");

        if (data !== currentHistory) {
            currentHistory = data;
            post($("form").first(), window.location.pathname + window.location.search, "ScriptManager", data);
        }
    });
})(window.jQuery);
