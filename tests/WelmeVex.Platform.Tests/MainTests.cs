/*
 * Tests the Main, Center and QuickLink business classes against the shared database, inside
 * requests run by the WebFixture: holiday groups and their engine text, quick functions, mobile
 * and push devices, dashboards and user settings, widgets, quick links and log statistics. Most
 * tests create a signed-in user and pass its cookies to InRequest; some keep results in locals and
 * assert after the request ends. Rows that no business class reads back are checked with Scalar,
 * which runs its own SQL, and catalogue rows are seeded with WebFixture.Sql. Unique adds a short
 * random tag so names do not clash between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Npgsql;
using WelmeVex.Platform.Center;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Main.Business;
using WelmeVex.Platform.Main.DataModel;
using WelmeVex.Platform.QuickLink.Business;
using WelmeVex.Platform.QuickLink.DataModel;
using WelmeVex.Platform.Repository;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Holidays, quick functions, mobile and push devices, dashboards, widgets, user settings,
    /// quick links and statistics, through the platform's own code.
    /// </summary>
    [Collection("web")]
    public class MainTests
    {
        /// <summary>
        /// Shared by every test class in the "web" collection.
        /// </summary>
        private readonly WebFixture mFixture;

        public MainTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// A value read with SQL of the test's own, for rows no job reads back.
        /// </summary>
        private static object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            // Uses the shared company connection string with its Server key rewritten as Host, and
            // opens and disposes its own connection on each call. Parameters are bound by name, so
            // callers never format values into the SQL.
            using var connection = new NpgsqlConnection(ConnectionStrings.WelmeVex_Company.Replace("Server=", "Host="));
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            foreach (var parameter in parameters)
                command.Parameters.AddWithValue(parameter.Name, parameter.Value);
            return command.ExecuteScalar();
        }

        /// <summary>
        /// Ten hex digits taken from a GUID in "N" format.
        /// </summary>
        private static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        #region Holidays

        [Fact]
        public void Holidays_of_a_group_reach_its_department_members_as_engine_text()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = new HolidayBiz();
            var now = DateTime.Now;
            // These locals are filled inside the request and checked after it returns, so the
            // asserts run outside the request.
            int groupNo = 0;
            string engineText = null;
            object[] members = null;
            List<Holiday> holidays = null, allHolidays = null;
            Holiday weekend = null;

            mFixture.InRequest(context =>
            {
                groupNo = biz.InsertHolidayGroup(new HolidayGroup { ModUserNo = user.UserNo, ModDate = now, Title = "Group " + Unique() });
                Assert.True(biz.UpdateHolidayGroup_Title(new HolidayGroup { GroupNo = groupNo, ModUserNo = user.UserNo, ModDate = now, Title = "Holidays " + groupNo }));
                // Links the user's department to the new group, which is how the user reaches its
                // holidays.
                Assert.True(biz.UpdateHolidayGroupOfDepartment(new HolidayGroupOfDepartment { DepartNo = user.DepartNo, ModUserNo = user.UserNo, ModDate = now, GroupNo = groupNo }));

                biz.UpdateHolidayForSaturdayAndSunday(new Holiday { GroupNo = groupNo, ModUserNo = user.UserNo, ModDate = now, HolidayDate = "Sat" });
                // The second call replaces the first, so the weekend setting ends as "Sat,Sun".
                biz.UpdateHolidayForSaturdayAndSunday(new Holiday { GroupNo = groupNo, ModUserNo = user.UserNo, ModDate = now, HolidayDate = "Sat,Sun" });
                biz.InsertHoliday(new Holiday { ModUserNo = user.UserNo, ModDate = now, GroupNo = groupNo, HolidayType = HolidayType.EveryYear, HolidayDate = "01-01", Lunar = "N", Substitution = "Y", Title = "New year", Description = "" });
                var specified = biz.InsertHoliday(new Holiday { ModUserNo = user.UserNo, ModDate = now, GroupNo = groupNo, HolidayType = HolidayType.SpecifiedDay, HolidayDate = "2026-05-05", Lunar = "N", Substitution = "N", Title = "Day", Description = "" });
                // The update keeps the holiday's number and replaces its title and description.
                biz.UpdateHoliday(new Holiday { HolidayNo = specified, ModUserNo = user.UserNo, ModDate = now, HolidayType = HolidayType.SpecifiedDay, HolidayDate = "2026-05-05", Lunar = "N", Substitution = "N", Title = "Children", Description = "park" });
                // Inserted and then deleted, so it must be missing from the engine text and the
                // lists.
                var dropped = biz.InsertHoliday(new Holiday { ModUserNo = user.UserNo, ModDate = now, GroupNo = groupNo, HolidayType = HolidayType.SpecifiedDay, HolidayDate = "2026-06-06", Lunar = "N", Substitution = "N", Title = "Dropped", Description = "" });
                Assert.True(biz.DeleteHoliday(dropped));
                biz.InsertHoliday(new Holiday { ModUserNo = user.UserNo, ModDate = now, GroupNo = groupNo, HolidayType = HolidayType.AlternativeWork, HolidayDate = "2026-05-09", Lunar = "", Substitution = "", Title = "Work", Description = "" });

                // The text starts with the weekend line, then one line per holiday: a type number
                // (1 every year, 2 specified day, 4 alternative work), the date, the lunar and
                // substitution flags, then /title/description. Alternative-work lines carry no
                // flags.
                engineText = biz.GetHolidaysForEngineFormatByUser(user.UserNo);
                holidays = biz.GetHolidays(groupNo);
                allHolidays = biz.GetAllOfHolidays(groupNo);
                weekend = biz.GetHolidayForSaturdayAndSunday(groupNo);

                biz.UpdateHolidayGroupOfUser(new HolidayGroupOfUser { UserNo = user.UserNo, ModUserNo = user.UserNo, ModDate = now, GroupNo = groupNo });
                // Returns an object array: the user links of the group at index 0 and the
                // department links at index 1.
                members = biz.GetUsersAndDepartmentsOfHolidayGroup(groupNo);
            }, user.Cookies);

            Assert.Equal("Sat,Sun//\n1,01-01,N,Y/New year/\n2,2026-05-05,N,N/Children/park\n4,2026-05-09/Work/\n", engineText);
            Assert.Equal(new[] { "Children", "New year", "Work" }, holidays.Select(holiday => holiday.Title).OrderBy(title => title));
            // One more row than the three holidays GetHolidays returned.
            Assert.Equal(4, allHolidays.Count);
            Assert.Equal("Sat,Sun", weekend.HolidayDate);
            Assert.Equal(user.UserNo, Assert.Single((List<HolidayGroupOfUser>)members[0]).UserNo);
            Assert.Equal(user.DepartNo, Assert.Single((List<HolidayGroupOfDepartment>)members[1]).DepartNo);

            mFixture.InRequest(context =>
            {
                Assert.Contains(biz.GetHolidayGroups(), group => group.GroupNo == groupNo && group.Title == "Holidays " + groupNo);
                Assert.True(biz.DeleteHolidayGroup(groupNo));
                // The second delete finds no group and reports false.
                Assert.False(biz.DeleteHolidayGroup(groupNo));
                Assert.DoesNotContain(biz.GetHolidayGroups(), group => group.GroupNo == groupNo);
                Assert.Empty(biz.GetAllOfHolidays(groupNo));
                // With the group gone the user has no holidays, and the engine text is empty, not
                // null.
                Assert.Equal("", biz.GetHolidaysForEngineFormatByUser(user.UserNo));
            });
        }

        [Fact]
        public void Holiday_group_of_the_user_comes_before_the_group_of_the_department()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = new HolidayBiz();
            var now = DateTime.Now;

            mFixture.InRequest(context =>
            {
                int departmentGroup = biz.InsertHolidayGroup(new HolidayGroup { ModUserNo = user.UserNo, ModDate = now, Title = "Department " + Unique() });
                int userGroup = biz.InsertHolidayGroup(new HolidayGroup { ModUserNo = user.UserNo, ModDate = now, Title = "User " + Unique() });
                biz.InsertHoliday(new Holiday { ModUserNo = user.UserNo, ModDate = now, GroupNo = departmentGroup, HolidayType = HolidayType.SpecifiedDay, HolidayDate = "2026-01-02", Lunar = "N", Substitution = "N", Title = "Department", Description = "" });
                biz.InsertHoliday(new Holiday { ModUserNo = user.UserNo, ModDate = now, GroupNo = userGroup, HolidayType = HolidayType.SpecifiedDay, HolidayDate = "2026-01-03", Lunar = "N", Substitution = "N", Title = "User", Description = "" });

                // The group has no weekend setting, so the lookup gives null, and the engine text
                // below has no weekend line.
                Assert.Null(biz.GetHolidayForSaturdayAndSunday(userGroup));
                biz.UpdateHolidayGroupOfDepartment(new HolidayGroupOfDepartment { DepartNo = user.DepartNo, ModUserNo = user.UserNo, ModDate = now, GroupNo = departmentGroup });
                biz.UpdateHolidayGroupOfUser(new HolidayGroupOfUser { UserNo = user.UserNo, ModUserNo = user.UserNo, ModDate = now, GroupNo = userGroup });
                // The user's own group wins over the department's, so only the user-group holiday
                // is written.
                Assert.Equal("2,2026-01-03,N,N/User/\n", biz.GetHolidaysForEngineFormatByUser(user.UserNo));

                biz.DeleteHolidayGroupOfUser(user.UserNo);
                // Removing the user link falls back to the department's group.
                Assert.Equal("2,2026-01-02,N,N/Department/\n", biz.GetHolidaysForEngineFormatByUser(user.UserNo));

                biz.DeleteHolidayGroupOfDepartment(user.DepartNo);
                // With neither link the text is empty.
                Assert.Equal("", biz.GetHolidaysForEngineFormatByUser(user.UserNo));
                biz.DeleteHolidayGroup(departmentGroup);
                biz.DeleteHolidayGroup(userGroup);
            });
        }

        #endregion

        #region Quick functions

        [Fact]
        public void Quick_functions_of_the_file_loaded_at_start_are_pinned_by_a_user()
        {
            var user = mFixture.CreateSignedInUser("EN");
            var biz = new QuickFunctionBiz();

            mFixture.InRequest(context =>
            {
                // Reads the catalogue of quick functions loaded at start and picks the "Main_Home"
                // entry. The values asserted come from that catalogue.
                var info = QuickFunctionHelper.GetAllQuickFunctions()["Main_Home"];
                Assert.Equal(1, info.ApplicationNo);
                Assert.Equal("Main", info.ProjectCode);
                Assert.Equal("Home", info.Name);
                Assert.True(info.IsPopup);
                Assert.Equal(800, info.PopupWidth);

                // A user pins a function by copying the catalogue entry's fields into a new row
                // for that user.
                int functionNo = biz.InsertQuickFunction(new QuickFunction(user.UserNo, info.ApplicationNo, info.FunctionId, info.IconUrl, info.Name, info.Description, info.Url, info.IsPopup, info.PopupWidth, info.PopupHeight));
                var pinned = Assert.Single(biz.GetQuickFunctions(user.UserNo));
                Assert.Equal(functionNo, pinned.FunctionNo);
                // The URL and popup size read back are the ones copied from the catalogue.
                Assert.Equal("/UI/Main/Home", pinned.Url);
                Assert.Equal(600, pinned.PopupHeight);

                // Removes every quick function of the user at once.
                Assert.True(biz.DeleteQuickFunctions(user.UserNo));
                Assert.Empty(biz.GetQuickFunctions(user.UserNo));
            }, user.Cookies);
        }

        #endregion

        #region Mobile devices, push devices

        [Fact]
        public void Mobile_device_is_allowed_then_refused_and_its_access_restriction_kept()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = new WelmeVex.Platform.Center.Business.DeviceBiz();
            string uuid = "uuid-" + Unique();

            mFixture.InRequest(context =>
            {
                // No serial number is given, yet the returned device has one, which the next
                // lookup uses.
                var device = biz.InsertMobileDevice(new MobileDevice { OSVersion = "Android 14", Allow = true });
                Assert.True(biz.GetMobileDevice(device.SerialNumber).Allow);
                Assert.True(biz.UpdateMobileDevice(new MobileDevice { DeviceNo = device.DeviceNo, Allow = false }));
                var refused = biz.GetMobileDevice(device.SerialNumber);
                Assert.Equal(device.DeviceNo, refused.DeviceNo);
                Assert.False(refused.Allow);

                // This insert keeps the serial number given and returns the new DeviceNo as a
                // long.
                long deviceNo = biz.InsertMobileDevice_All(new MobileDevice { SerialNumber = uuid, OSVersion = "iOS 18", Allow = true });
                Assert.Equal(deviceNo, biz.GetMobileDevice(uuid).DeviceNo);
                Assert.Null(biz.GetMobileDevice("no-" + uuid));

                // The new restriction row starts disabled, as the next check shows.
                Assert.True(biz.InsertMobileDevicesAccessrestrictions(user.UserNo, "iOS", "18", "Mail", "device-" + uuid, "Phone", uuid));
                var restriction = biz.GetMobileDevicesAccessrestrictions(uuid, "Mail").Rows.Cast<System.Data.DataRow>().Single();
                Assert.False((bool)restriction["Enabled"]);
                // Lookups filter on both the serial number and the application code, so another
                // code finds no rows.
                Assert.Equal(0, biz.GetMobileDevicesAccessrestrictions(uuid, "Board").Rows.Count);

                // The DeviceNo column comes back boxed as a long and must be unboxed as long
                // before narrowing to int.
                int restrictionNo = (int)(long)restriction["DeviceNo"];
                biz.UpdateMobileDevicesAccessrestrictions(restrictionNo, true);
                var ofUser = biz.GetMobileDevicesAccessrestrictions_UserNo(user.UserNo).Rows.Cast<System.Data.DataRow>().Single();
                Assert.True((bool)ofUser["Enabled"]);
                Assert.Equal("Phone", (string)ofUser["DeviceName"]);

                Assert.True(biz.DelMobileDevicesAccessrestrictions(restrictionNo));
                // After the delete there is no row to update, so the call returns false.
                Assert.False(biz.UpdateMobileDevicesAccessrestrictions(restrictionNo, false));
                Assert.Equal(0, biz.GetMobileDevicesAccessrestrictions_UserNo(user.UserNo).Rows.Count);
            });
        }

        [Fact]
        public void Push_devices_are_registered_moved_to_a_new_user_and_removed()
        {
            var first = mFixture.CreateSignedInUser();
            var second = mFixture.CreateSignedInUser();
            var biz = new WelmeVex.Platform.Main.Business.DeviceBiz();
            string token = "token-" + Unique();
            // Counts a user's rows straight from a device table. PostgreSQL count(*) is bigint,
            // hence the cast to long. The table name is joined into the SQL, so only the two
            // constant names below are passed.
            Func<string, int, long> countOf = (table, userNo) => (long)Scalar("SELECT count(*) FROM " + table + " WHERE UserNo = @userNo", ("userNo", userNo));

            mFixture.InRequest(context =>
            {
                Assert.True(biz.InsertAndroidDevice(new AndroidDevice { UserNo = first.UserNo, RegDate = DateTime.Now, DeviceID = token, OSVersion = "14", NotificationOptions = "{}", TimezoneOffset = 540 }) > 0);
                Assert.True(biz.InsertIOSDevice(new IOSDevice { UserNo = first.UserNo, RegDate = DateTime.Now, DeviceID = token, OSVersion = "18", NotificationOptions = "{}", TimezoneOffset = 540 }) > 0);
                // The same token registered for a second user moves the Android row to that user,
                // so the first user has none left.
                Assert.True(biz.InsertAndroidDevice(new AndroidDevice { UserNo = second.UserNo, RegDate = DateTime.Now, DeviceID = token, OSVersion = "14", NotificationOptions = "{}", TimezoneOffset = 0 }) > 0);

                Assert.Equal(0, countOf("Main_AndroidDevices", first.UserNo));
                Assert.Equal(1, countOf("Main_AndroidDevices", second.UserNo));
                // iOS devices sit in their own table, so the Android move does not touch the first
                // user's iOS row.
                Assert.Equal(1, countOf("Main_IOSDevices", first.UserNo));

                Assert.True(biz.DeleteAndroidDevice(second.UserNo));
                Assert.True(biz.DeleteIOSDevice(first.UserNo));
                // Nothing is left to delete, so the second call reports false.
                Assert.False(biz.DeleteIOSDevice(first.UserNo));
                Assert.Equal(0, countOf("Main_AndroidDevices", second.UserNo));
                Assert.Equal(0, countOf("Main_IOSDevices", first.UserNo));
            });
        }

        #endregion

        #region Dashboards, settings

        [Fact]
        public void Dashboards_follow_the_display_order_of_the_user_setting()
        {
            var user = mFixture.CreateSignedInUser();
            var boards = new DashBoardBiz();
            var settings = new SettingBiz();

            mFixture.InRequest(context =>
            {
                // A new user starts with an empty display order.
                Assert.Empty(settings.GetUserSetting(user.UserNo).DashBoardDisplayOrder);
                int first = boards.InsertDashBoard(new DashBoard { ModUserNo = user.UserNo, ModDate = DateTime.Now, Name = "First" });
                int second = boards.InsertDashBoard(new DashBoard { ModUserNo = user.UserNo, ModDate = DateTime.Now, Name = "Second" });
                int third = boards.InsertDashBoard(new DashBoard { ModUserNo = user.UserNo, ModDate = DateTime.Now, Name = "Third" });
                // Each new dashboard is appended to the user's display order.
                Assert.Equal(new[] { first, second, third }, settings.GetUserSetting(user.UserNo).DashBoardDisplayOrder);

                settings.UpdateUserSetting_DashBoardDisplayOrder(user.UserNo, new List<int> { third, first, second });
                // GetDashBoards returns the boards in the order stored in the user setting.
                Assert.Equal(new[] { third, first, second }, boards.GetDashBoards(user.UserNo).Select(board => board.BoardNo));

                boards.UpdateDashBoard(new DashBoard { BoardNo = first, ModUserNo = user.UserNo, ModDate = DateTime.Now, Name = "Renamed" });
                Assert.Equal("Renamed", boards.GetDashBoard(first).Name);

                Assert.True(boards.DeleteDashBoard(user.UserNo, first));
                Assert.Null(boards.GetDashBoard(first));
                // Deleting a board also removes it from the stored display order.
                Assert.Equal(new[] { third, second }, settings.GetUserSetting(user.UserNo).DashBoardDisplayOrder);
                Assert.Equal(new[] { third, second }, boards.GetDashBoards(user.UserNo).Select(board => board.BoardNo));
            }, user.Cookies);
        }

        [Fact]
        public void User_setting_starts_from_the_default_first_project_code_and_keeps_changes()
        {
            var user = mFixture.CreateSignedInUser();
            var settings = new SettingBiz();
            string name = "Setting_" + Unique();

            mFixture.InRequest(context =>
            {
                // A user with no saved setting gets the default FirstProjectCode, here "Main".
                Assert.Equal("Main", settings.GetDefaultUserSetting("FirstProjectCode").SettingValue);
                var setting = settings.GetUserSetting(user.UserNo);
                Assert.Equal("Main", setting.FirstProjectCode);
                Assert.False(setting.IsDashBoardChangeNotification);

                // A negative user number matches no user, and the update reports false.
                Assert.False(settings.UpdateUserSettings_FirstProjectCode(-user.UserNo, "Board"));
                Assert.True(settings.UpdateUserSettings_FirstProjectCode(user.UserNo, "Board"));
                settings.UpdateUserSetting_IsDashBoardChangeNotification(user.UserNo, true);
                setting = settings.GetUserSetting(user.UserNo);
                Assert.Equal("Board", setting.FirstProjectCode);
                Assert.True(setting.IsDashBoardChangeNotification);

                Assert.Null(settings.GetDefaultUserSetting(name));
                // Updating a default that does not exist reports false. Inserting a name that
                // already exists also reports false, and the first value is kept.
                Assert.False(settings.UpdateDefaultUserSetting(name, "zero"));
                Assert.True(settings.InsertDefaultUserSetting(name, "one"));
                Assert.False(settings.InsertDefaultUserSetting(name, "two"));
                Assert.Equal("one", settings.GetDefaultUserSetting(name).SettingValue);
                Assert.True(settings.UpdateDefaultUserSetting(name, "three"));
                Assert.Equal("three", settings.GetDefaultUserSetting(name).SettingValue);
            }, user.Cookies);
        }

        #endregion

        #region Widgets

        [Fact]
        public void Widgets_of_the_catalogue_are_placed_and_a_board_reset_to_the_initial_placements()
        {
            var user = mFixture.CreateSignedInUser();
            string suffix = Unique();
            // Seeds the catalogue in one statement: a root category, an enabled child and a
            // disabled child, and one widget in the enabled child. Each INSERT returns its
            // CategoryNo to the next.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, @"
                WITH root AS (INSERT INTO Main_WidgetCategories (Name) VALUES ('Root ' || @suffix) RETURNING CategoryNo),
                     child AS (INSERT INTO Main_WidgetCategories (ParentNo, Name) SELECT CategoryNo, 'Child ' || @suffix FROM root RETURNING CategoryNo),
                     hidden AS (INSERT INTO Main_WidgetCategories (ParentNo, Name, Enabled) SELECT CategoryNo, 'Hidden ' || @suffix, false FROM root RETURNING CategoryNo)
                INSERT INTO Main_Widgets (Name, CategoryNo, Width, Height, ControlUrl)
                SELECT 'Clock ' || @suffix, CategoryNo, 2, 1, '/UI/Main/Clock' FROM child", ("suffix", suffix));
            var biz = new WidgetBiz();

            mFixture.InRequest(context =>
            {
                // Passing false lists only enabled categories, so the root's ChildCategories holds
                // just the enabled child. Passing true also lists the disabled one in
                // AllCategories.
                var enabled = biz.GetWidgetCategories(false);
                var root = enabled.RootCategories.Single(category => category.Name == "Root " + suffix);
                var child = Assert.Single(root.ChildCategories);
                Assert.Equal("Child " + suffix, child.Name);
                Assert.Contains(biz.GetWidgetCategories(true).AllCategories, category => category.Name == "Hidden " + suffix && !category.Enabled);

                var widget = Assert.Single(biz.GetWidgets(child.CategoryNo));
                Assert.Equal("/UI/Main/Clock", biz.GetWidget(widget.WidgetNo).ControlUrl);

                int boardNo = new DashBoardBiz().InsertDashBoard(new DashBoard { ModUserNo = user.UserNo, ModDate = DateTime.Now, Name = "Widgets" });
                int placeNo = biz.InsertWidgetPlacement(new WidgetPlacement { ModUserNo = user.UserNo, ModDate = DateTime.Now, WidgetNo = widget.WidgetNo, BoardNo = boardNo, Left = 1, Top = 2, Width = 2, Height = 1, ZIndex = 1 });
                // The update moves the placement and pins it with IsFixed.
                biz.UpdateWidgetPlacement(new WidgetPlacement { PlaceNo = placeNo, ModUserNo = user.UserNo, ModDate = DateTime.Now, WidgetNo = widget.WidgetNo, BoardNo = boardNo, IsFixed = true, Left = 5, Top = 6, Width = 2, Height = 1, ZIndex = 1 });
                var placement = Assert.Single(biz.GetWidgetPlacements(boardNo));
                Assert.Equal((5, 6, true), (placement.Left, placement.Top, placement.IsFixed));
                // Placements read back carry the name of their widget.
                Assert.Equal("Clock " + suffix, placement.WidgetName);

                int initialNo = biz.InsertInitialWidgetPlacement(new InitialWidgetPlacement { ModUserNo = user.UserNo, ModDate = DateTime.Now, WidgetNo = widget.WidgetNo, Left = 9, Top = 9, Width = 2, Height = 1 });
                biz.UpdateInitialWidgetPlacement(new InitialWidgetPlacement { PlaceNo = initialNo, ModUserNo = user.UserNo, ModDate = DateTime.Now, WidgetNo = widget.WidgetNo, Left = 7, Top = 8, Width = 2, Height = 1 });
                Assert.Contains(biz.GetInitialWidgetPlacements(), initial => initial.PlaceNo == initialNo && initial.Left == 7 && initial.ControlUrl == "/UI/Main/Clock");

                // Resets the board: its placements are replaced by copies of the initial
                // placements. The Single call below relies on this test's placement being the only
                // initial one.
                Assert.True(biz.SetMain_InitialWidgetPlacements_DefaultSetting(boardNo));
                var reset = biz.GetWidgetPlacements(boardNo);
                Assert.DoesNotContain(reset, p => p.PlaceNo == placeNo);
                Assert.Contains(reset, p => p.WidgetNo == widget.WidgetNo && p.Left == 7 && p.Top == 8 && p.ModUserNo == user.UserNo);

                biz.DeleteWidgetPlacement(reset.Single().PlaceNo);
                Assert.Empty(biz.GetWidgetPlacements(boardNo));

                // With no initial placements a reset empties the board; a missing board changes nothing.
                biz.InsertWidgetPlacement(new WidgetPlacement { ModUserNo = user.UserNo, ModDate = DateTime.Now, WidgetNo = widget.WidgetNo, BoardNo = boardNo, Left = 1, Top = 2, Width = 2, Height = 1, ZIndex = 1 });
                biz.DeleteInitialWidgetPlacement(initialNo);
                Assert.Empty(biz.GetInitialWidgetPlacements());
                Assert.True(biz.SetMain_InitialWidgetPlacements_DefaultSetting(boardNo));
                Assert.Empty(biz.GetWidgetPlacements(boardNo));
                Assert.False(biz.SetMain_InitialWidgetPlacements_DefaultSetting(0));
            }, user.Cookies);
        }

        [Fact]
        public void User_widget_keeps_its_json_data_and_its_folder_goes_with_it()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = new WidgetBiz();

            mFixture.InRequest(context =>
            {
                int boardNo = new DashBoardBiz().InsertDashBoard(new DashBoard { ModUserNo = user.UserNo, ModDate = DateTime.Now, Name = "Mine" });
                var data = new Dictionary<string, object> { ["src"] = "photo.png", ["link"] = "/UI/Main/Home" };
                // WidgetData is a dictionary of values that is stored with the placement and read
                // back by key.
                int placeNo = biz.InsertUserWidgetPlacement(new UserWidgetPlacement { ModUserNo = user.UserNo, ModDate = DateTime.Now, BoardNo = boardNo, TypeNo = WelmeVex.Platform.Main.UserWidgetType.Image, WidgetData = data, Left = 1, Top = 1, Width = 3, Height = 2, ZIndex = 4 });
                // Changes only the position, size and z-index; the widget data stays.
                biz.UpdateUserWidgetPlacement_Position(new UserWidgetPlacement { PlaceNo = placeNo, ModUserNo = user.UserNo, ModDate = DateTime.Now, Left = 10, Top = 20, Width = 3, Height = 2, ZIndex = 5 });

                var placement = biz.GetUserWidgetPlacement(placeNo);
                Assert.Equal("photo.png", placement.WidgetData["src"]);
                Assert.Equal((10, 20, 5), (placement.Left, placement.Top, placement.ZIndex));
                Assert.Equal("/UI/Main/Home", Assert.Single(biz.GetUserWidgetPlacements(boardNo)).WidgetData["link"]);

                // The files of a user widget live in UserWidgets/<PlaceNo> under the repository
                // folder of "Main".
                string folder = Path.Combine(new RepositoryHelper().GetRepositoryRealPath("Main"), "UserWidgets", placeNo.ToString());
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "photo.png"), "image");
                // Deleting the placement also removes that folder with its files.
                Assert.True(biz.DeleteUserWidgetPlacement(placeNo));
                Assert.False(Directory.Exists(folder));
                Assert.Empty(biz.GetUserWidgetPlacements(boardNo));
            }, user.Cookies);
        }

        #endregion

        #region Quick links

        [Fact]
        public void Quick_links_fill_the_signed_in_user_into_their_urls_and_are_reordered_and_deleted()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = new QuickLinkBiz();
            // Base64 of the UTF-8 bytes of the user ID, the value both base64 placeholders must
            // expand to.
            string base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(user.UserID));

            mFixture.InRequest(context =>
            {
                // Placeholders are filled on read: ID_Auto becomes the user ID, UserIDBase64 and
                // #BASE64ID# become its base64 form, and NAME_Auto becomes the user's default
                // name.
                Assert.True(biz.InsertQuickLink(new QuickLinkVM { Title = "Sso", Url = "http://127.0.0.1/sso?id=ID_Auto&b=UserIDBase64&h=#BASE64ID#&n=NAME_Auto", UserNo = user.UserNo }));
                // This insert returns the link data; the test expects exactly one link in it.
                var added = Assert.Single(biz.InsertQuickLinkReturnData(new QuickLinkVM { Title = "Plain", Url = "http://127.0.0.1/plain", UserNo = user.UserNo }).QuickLinks);

                var links = biz.GetAllQuickLink(user.UserNo).QuickLinks;
                Assert.Equal(new[] { "Sso", "Plain" }, links.Select(link => link.Title));
                // The default name is read with its own SQL to build the expected URL.
                string name = (string)Scalar("SELECT Name_Default FROM Organization_Users WHERE UserNo = @userNo", ("userNo", user.UserNo));
                Assert.Equal("http://127.0.0.1/sso?id=" + user.UserID + "&b=" + base64 + "&h=" + base64 + "&n=" + name, links[0].Url);
                Assert.Equal(name, links[0].UserName);

                // Moving Plain to order 0 puts it first in the default listing. With false as the
                // second argument the links come back in the order they were added.
                Assert.True(biz.ChangeOrderQuickLink(added.Seq, 0));
                Assert.Equal(new[] { "Plain", "Sso" }, biz.GetAllQuickLink(user.UserNo).QuickLinks.Select(link => link.Title));
                Assert.Equal(new[] { "Sso", "Plain" }, biz.GetAllQuickLink(user.UserNo, false).QuickLinks.Select(link => link.Title));

                // An order number of 9 puts the renamed link after Sso.
                biz.UpdateQuickLink(new QuickLinkVM { Seq = added.Seq, UserNo = user.UserNo, Title = "Renamed", Url = "http://127.0.0.1/renamed", OrderId = 9 });
                Assert.Equal(new[] { "Sso", "Renamed" }, biz.GetAllQuickLink(user.UserNo).QuickLinks.Select(link => link.Title));

                Assert.True(biz.DeleteQuickLink(added));
                // The link is already gone, so the second delete reports false.
                Assert.False(biz.DeleteQuickLink(added));
                Assert.Equal("Sso", Assert.Single(biz.GetAllQuickLink(user.UserNo).QuickLinks).Title);
            }, user.Cookies);
        }

        #endregion

        #region Statistics

        [Fact]
        public void Statistics_count_the_logged_sign_ins_and_accesses()
        {
            var user = mFixture.CreateSignedInUser();
            var random = new Random();
            // A random day with a day of the month from 1 to 28, so every month is valid, and a
            // random application number well above small values. This keeps these log rows apart
            // from logs of other runs.
            var day = new DateTime(1950 + random.Next(40), 1 + random.Next(12), 1 + random.Next(28), 10, 0, 0);
            int applicationNo = 100000 + random.Next(1000000);
            var logs = new LogBiz();
            var statistics = new StatisticsDac();

            mFixture.InRequest(context =>
            {
                logs.InsertLoginLog(new LoginLog { UserNo = user.UserNo, ClientIP = "127.0.0.1", LoginDate = day });
                // Two sign-ins fall on the chosen day; the third falls on the next day and must
                // not be counted.
                logs.InsertLoginLog(new LoginLog { UserNo = user.UserNo, ClientIP = "127.0.0.1", LoginDate = day.AddHours(3) });
                logs.InsertLoginLog(new LoginLog { UserNo = user.UserNo, ClientIP = "127.0.0.1", LoginDate = day.AddDays(1) });
                for (int i = 0; i < 3; i++)
                    logs.InsertAccessLog(new AccessLog { UserNo = user.UserNo, ClientIP = "127.0.0.1", AccessDate = day.AddMinutes(i), ApplicationNo = applicationNo });

                // Select filters the returned DataTable in memory to this user's row.
                var logins = statistics.GetLoginCountByDayAndUser(day.Date, 1000).Select($"UserNo = {user.UserNo}").Single();
                Assert.Equal(2, (int)logins["LoginCount"]);
                // The fixture's users have names starting "User ".
                Assert.StartsWith("User ", (string)logins["UserName"]);

                var byApplication = statistics.GetAccessByMonthAndApplication(day.Year, day.Month).Select($"ApplicationNo = {applicationNo}").Single();
                Assert.Equal(3, (int)byApplication["AccessCount"]);
                // Counts by application and user for the year; the random application number
                // leaves this user as the only row.
                var byUser = statistics.GetAccessByApplicationAndUser(day.Year, applicationNo, 10).Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal((user.UserNo, 3), ((int)byUser["UserNo"], (int)byUser["AccessCount"]));
            }, user.Cookies);
        }

        #endregion
    }
}
