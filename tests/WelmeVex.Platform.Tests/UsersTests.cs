/*
 * Tests the user jobs of UserBiz against the booted web program: lists, searches and paging,
 * single-user reads, account changes, memberships, the sort order inside a department, skins,
 * counts, chat-room members and avatars. Most tests first build their own users and departments
 * with MakeStaff, each tagged with a random ID. They then call UserBiz inside a request from
 * WebFixture.InRequest, sometimes with a signed-in viewer's cookies so that the viewer's language
 * picks the names. Results are copied into locals inside the request lambda and asserted after it
 * returns, so a failed assertion never happens mid-request. Rows that no job writes are put in
 * directly with WebFixture.Sql.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;
using Xunit;
using OrganizationPage = WelmeVex.Platform.Organization.DataModel.Organization;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Users: lists, searches and pages, one user, accounts, memberships, the order inside a
    /// department, skins, counts and messenger rooms.
    /// </summary>
    [Collection("web")]
    public class UsersTests
    {
        /// <summary>
        /// One fixture is shared by every test in the "web" collection, so the program boots once
        /// and data from earlier tests stays in the database.
        /// </summary>
        private readonly WebFixture mFixture;

        public UsersTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// Three users of one run, made through the jobs: A (a name in each language, a default
        /// membership in Depart with Position and a second one in Other), B (no English name,
        /// one membership in Depart) and C (disabled, in Depart). Depart sits under Root.
        /// </summary>
        private class Staff
        {
            /// <summary>
            /// A random tag from Unique; it goes into every name and user ID of the run, so a
            /// search for it matches only these rows.
            /// </summary>
            public string Id;
            /// <summary>
            /// Database numbers returned by the inserts in MakeStaff; each must be positive once
            /// MakeStaff returns.
            /// </summary>
            public int Root, Depart, Other, Position, A, B, C;
            /// <summary>
            /// Membership numbers of A: BelongA is the default one in Depart and BelongA2 is the
            /// one in Other, in that order.
            /// </summary>
            public long BelongA, BelongA2;
            /// <summary>
            /// A, B, C is also the order every list is expected to return them in: enabled users by
            /// name first, the disabled C last.
            /// </summary>
            public int[] UserNos => new[] { A, B, C };
        }

        private static string Unique()
        {
            // Ten hex characters of a new GUID, which is short enough for IDs and names and
            // unlikely to repeat between runs.
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Fills every text field, using empty strings for the unused ones; the mail address is
        /// derived from the user ID so each user gets its own.
        /// </summary>
        private static User NewUser(string userID, string name, string nameEN, bool enabled = true)
        {
            return new User
            {
                ModDate = DateTime.Now,
                UserID = userID,
                Password = "pw",
                Name_Default = name,
                Name_EN = nameEN,
                Name_CH = "",
                Name_JP = "",
                Name_VN = "",
                MailAddress = userID + "@example.test",
                CellPhone = "",
                CompanyPhone = "",
                ExtensionNumber = "",
                Photo = "",
                Enabled = enabled
            };
        }

        private Staff MakeStaff()
        {
            // The whole setup runs inside one request so the business classes can work with the
            // request's context and connections.
            var s = new Staff { Id = Unique() };
            mFixture.InRequest(context =>
            {
                var departments = new DepartmentBiz();
                s.Root = departments.InsertDepartment(new Department { ModDate = DateTime.Now, Name_Default = "Root " + s.Id, Name_EN = "", ShortName = "", Enabled = true });
                s.Depart = departments.InsertDepartment(new Department { ModDate = DateTime.Now, ParentNo = s.Root, Name_Default = "부서 " + s.Id, Name_EN = "Depart " + s.Id, ShortName = "", Enabled = true });
                // Other has no parent, so A's second membership lies outside Root; lists that
                // include child departments of Root still reach A through Depart.
                s.Other = departments.InsertDepartment(new Department { ModDate = DateTime.Now, Name_Default = "Other " + s.Id, Name_EN = "", ShortName = "", Enabled = true });
                s.Position = new PositionBiz().InsertPosition(new Position { ModDate = DateTime.Now, Name_Default = "직급 " + s.Id, Name_EN = "Rank " + s.Id, Name_CH = "", Name_JP = "", Name_VN = "", Enabled = true });

                var biz = new UserBiz();
                // A is the only user with a name in every language, so it shows which language a
                // list used; B has no English name and so shows the fallback.
                User a = NewUser("a_" + s.Id, "가 " + s.Id, "Alpha " + s.Id);
                a.Name_CH = "阿 " + s.Id;
                a.Name_JP = "ア " + s.Id;
                a.Name_VN = "An " + s.Id;
                s.A = biz.InsertUser(a);
                s.B = biz.InsertUser(NewUser("b_" + s.Id, "나 " + s.Id, ""));
                // C is disabled and has a membership in Depart, so it shows whether a list keeps
                // or drops disabled users.
                s.C = biz.InsertUser(NewUser("c_" + s.Id, "다 " + s.Id, "Gamma " + s.Id, enabled: false));
                s.BelongA = biz.InsertBelongToDepartment(new BelongToDepartment { UserNo = s.A, DepartNo = s.Depart, PositionNo = s.Position, IsDefault = true });
                // A second, non-default membership, so that lists which deduplicate must still
                // show A once.
                s.BelongA2 = biz.InsertBelongToDepartment(new BelongToDepartment { UserNo = s.A, DepartNo = s.Other, IsDefault = false });
                biz.InsertBelongToDepartment(new BelongToDepartment { UserNo = s.B, DepartNo = s.Depart, PositionNo = s.Position, IsDefault = true });
                biz.InsertBelongToDepartment(new BelongToDepartment { UserNo = s.C, DepartNo = s.Depart, PositionNo = s.Position, IsDefault = true });
            });
            // Checks the inserts outside the request, so a failed insert is reported here rather
            // than as a mismatch in a later list.
            Assert.True(s.A > 0 && s.B > 0 && s.C > 0 && s.Position > 0 && s.BelongA2 > 0);
            return s;
        }

        /// <summary>
        /// Every list, search and paging form of UserBiz, keeping the users of the run only.
        /// </summary>
        private static Dictionary<string, List<User>> EveryList(UserBiz biz, Staff s, DateTime since)
        {
            // Calls every list form with the include-disabled flag set to true; the Mod form
            // instead takes the time before the users were made.
            var lists = new Dictionary<string, List<User>>
            {
                ["GetAllUsers"] = biz.GetAllUsers(true),
                ["GetAllUsers_FLOW"] = biz.GetAllUsers_FLOW(true),
                ["GetAllUsers_Paging"] = biz.GetAllUsers_Paging(1, 1000000, true).User,
                ["GetAllUsers_ToSearch"] = biz.GetAllUsers_ToSearch(s.Id, true),
                ["GetAllUsers_ToSearch_Paging"] = biz.GetAllUsers_ToSearch_Paging(1, 10, s.Id, true).User,
                ["GetAllUsers_ToSearch_Field_Paging"] = biz.GetAllUsers_ToSearch_Field_Paging(1, 10, s.Id, true, true, "Name").User,
                ["GetUsersOfDepartment"] = biz.GetUsersOfDepartment(s.Depart, true),
                ["GetUsersOfDepartment_Paging"] = biz.GetUsersOfDepartment_Paging(1, 10, s.Depart, true).User,
                ["GetUsersOfDepartmentAndIncludeChild"] = biz.GetUsersOfDepartmentAndIncludeChild(s.Root, true),
                ["GetUsersOfDepartmentAndIncludeChild_Paging"] = biz.GetUsersOfDepartmentAndIncludeChild_Paging(1, 10, s.Root, true).User,
                ["GetUsersByPosition"] = biz.GetUsersByPosition(s.Position, true),
                ["GetUsersByPosition_Paging"] = biz.GetUsersByPosition_Paging(1, 10, s.Position, true).User,
                ["GetAllUsersWithBelongs"] = biz.GetAllUsersWithBelongs(true),
                ["GetAllUsersWithBelongs_Mod"] = biz.GetAllUsersWithBelongs_Mod(since),
                ["GetAllUsersWithBelongs_Dapper"] = biz.GetAllUsersWithBelongs_Dapper(true),
            };
            // Where keeps each list's own order, so the filtered lists can still be compared to A,
            // B, C in sequence.
            return lists.ToDictionary(list => list.Key, list => list.Value.Where(u => s.UserNos.Contains(u.UserNo)).ToList());
        }

        /// <summary>
        /// FR has no name column, so A is expected to fall back to its English name; B has no
        /// English name and always shows its default name.
        /// </summary>
        [Theory]
        [InlineData("KO", "가 ", "나 ")]
        [InlineData("EN", "Alpha ", "나 ")]
        [InlineData("CH", "阿 ", "나 ")]
        [InlineData("JP", "ア ", "나 ")]
        [InlineData("VN", "An ", "나 ")]
        [InlineData("FR", "Alpha ", "나 ")]
        public void Every_list_shows_each_user_once_disabled_last_named_in_the_viewer_language(string language, string nameA, string nameB)
        {
            // Taken before MakeStaff, so the ModDate of each of the three users lies after it and
            // GetAllUsersWithBelongs_Mod includes them; the one-second margin absorbs clock
            // resolution.
            DateTime since = DateTime.Now.AddSeconds(-1);
            Staff s = MakeStaff();
            // The viewer's language is what selects Name, DepartName and PositionName in the lists
            // read with its cookies.
            var viewer = mFixture.CreateSignedInUser(language);
            Dictionary<string, List<User>> lists = null;
            List<User_CrewChat> crewChat = null;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                lists = EveryList(biz, s, since);
                // Kept apart from EveryList because it returns User_CrewChat rather than User.
                crewChat = biz.GetAllUsersWithBelongs_CrewChat(true).Where(u => s.UserNos.Contains(u.UserNo)).ToList();
            }, viewer.Cookies);

            foreach (var list in lists)
            {
                // A has two memberships yet must appear once; C is disabled and must come last.
                Assert.True(new[] { s.A, s.B, s.C }.SequenceEqual(list.Value.Select(u => u.UserNo)), list.Key);
                Assert.Equal(nameA + s.Id, list.Value[0].Name);
                Assert.Equal(nameB + s.Id, list.Value[1].Name);
                Assert.False(list.Value[2].Enabled);
            }
            Assert.Equal(new[] { s.A, s.B, s.C }, crewChat.Select(u => u.UserNo));
            Assert.Equal(nameA + s.Id, crewChat[0].Name);
            Assert.Equal(new[] { s.BelongA, s.BelongA2 }, crewChat[0].Belongs.Select(b => b.BelongNo));
            // Only the WithBelongs forms carry memberships, and each must list A's Depart
            // membership before Other.
            foreach (string key in new[] { "GetAllUsersWithBelongs", "GetAllUsersWithBelongs_Mod", "GetAllUsersWithBelongs_Dapper" })
                Assert.Equal(new[] { s.Depart, s.Other }, lists[key][0].Belongs.Select(b => b.DepartNo));
            // Departments and positions have only default and English names, so EN and FR viewers
            // get the English ones and every other language gets the default.
            bool english = language == "EN" || language == "FR";
            foreach (var list in lists)
            {
                // The WithBelongs forms give department and position per membership, while the
                // other lists give them on the user itself.
                bool flat = !list.Key.StartsWith("GetAllUsersWithBelongs");
                var (depart, position) = flat ? (list.Value[0].DepartName, list.Value[0].PositionName)
                    : (list.Value[0].Belongs[0].DepartName, list.Value[0].Belongs[0].PositionName);
                // The Dapper path maps the default names of the memberships only.
                bool localized = english && list.Key != "GetAllUsersWithBelongs_Dapper";
                // The tuple is compared with == so that list.Key can be passed as the failure
                // message.
                Assert.True(((localized ? "Depart " : "부서 ") + s.Id, (localized ? "Rank " : "직급 ") + s.Id) == (depart, position), list.Key);
            }
            Assert.Equal((english ? "Depart " : "부서 ") + s.Id, crewChat[0].Belongs[0].DepartName);
        }

        [Fact]
        public void Pages_count_users_round_up_and_an_empty_search_reports_the_asked_page()
        {
            Staff s = MakeStaff();
            // The alias refers to the Organization data model, which carries the page counts
            // beside the users of the page.
            OrganizationPage first = null, second = null, none = null, enabledOnly = null;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                // Three matching users at two per page: TotalPageCount is 3 / 2 rounded up, which
                // is 2, and page 2 holds only C.
                first = biz.GetAllUsers_ToSearch_Paging(1, 2, s.Id, true);
                second = biz.GetAllUsers_ToSearch_Paging(2, 2, s.Id, true);
                // A fresh random term matches nothing; the result still reports page 3, the page
                // that was asked for, as TotalPageCount.
                none = biz.GetAllUsers_ToSearch_Paging(3, 2, Unique(), true);
                // Called without the include-disabled argument, and the expected result leaves out
                // C, the disabled user.
                enabledOnly = biz.GetUsersOfDepartment_Paging(1, 10, s.Depart);
            });

            Assert.Equal(3, first.TotalCount);
            Assert.Equal(2, first.TotalPageCount);
            Assert.Equal(new[] { s.A, s.B }, first.User.Select(u => u.UserNo));
            Assert.Equal(new[] { s.C }, second.User.Select(u => u.UserNo));
            Assert.Equal(0, none.TotalCount);
            Assert.Equal(3, none.TotalPageCount);
            Assert.Empty(none.User);
            Assert.Equal(new[] { s.A, s.B }, enabledOnly.User.Select(u => u.UserNo));
        }

        [Theory]
        [InlineData("Depart", true)]
        [InlineData("Mail", false)]
        public void Field_search_looks_in_the_field_asked(string treeType, bool found)
        {
            Staff s = MakeStaff();
            OrganizationPage result = null;
            mFixture.InRequest(context =>
            {
                // Searches for A's department English name; only the "Depart" field type should
                // match it, and C, the disabled user, is not expected.
                result = new UserBiz().GetAllUsers_ToSearch_Field_Paging(1, 10, "Depart " + s.Id, false, true, treeType);
            });

            Assert.Equal(found ? new[] { s.A, s.B } : new int[0], result.User.Select(u => u.UserNo));
        }

        [Fact]
        public void Without_deduplication_a_user_shows_once_per_membership()
        {
            Staff s = MakeStaff();
            List<User> users = null;
            mFixture.InRequest(context =>
            {
                var configuration = new ConfigurationBiz(Authentication.UserInfoHelper.GetCurrent());
                // Changes a setting through ConfigurationBiz; the finally block sets it back to
                // true even if the search throws, so later tests still see deduplication.
                configuration.USE_isDeduplication = false;
                try
                {
                    users = new UserBiz().GetAllUsers_ToSearch(s.Id);
                }
                finally
                {
                    configuration.USE_isDeduplication = true;
                }
            });

            // OrderBy with n != s.A puts A's rows first (false sorts before true), so the check
            // does not depend on the order returned; A appears once for each of its two
            // memberships.
            Assert.Equal(new[] { s.A, s.A, s.B }, users.Select(u => u.UserNo).OrderBy(n => n != s.A));
        }

        [Fact]
        public void One_user_reads_back_with_memberships_in_each_form()
        {
            Staff s = MakeStaff();
            string empId = "E" + s.Id;
            // EmpId is written directly because none of the inserts sets it; GetUser_Belong_EmpId
            // needs it.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "UPDATE Organization_Users SET EmpId = @empid WHERE UserNo = @userno",
                ("empid", empId), ("userno", s.A));
            // An English viewer, so every read except the one given "JP" should return A's English
            // name.
            var viewer = mFixture.CreateSignedInUser("EN");
            var users = new Dictionary<string, (int UserNo, string Name, long[] Belongs)>();
            User missing = null;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                // Collects each single-user read as a tuple, so one loop can assert the same
                // number, name and membership order for all of them.
                foreach (var user in new Dictionary<string, User>
                {
                    ["GetUser(int)"] = biz.GetUser(s.A),
                    ["GetUser(int, language)"] = biz.GetUser(s.A, "JP"),
                    ["GetUser(string)"] = biz.GetUser("a_" + s.Id),
                    ["GetUser_Belong"] = biz.GetUser_Belong(s.A),
                    ["GetUser_Belong_EmpId"] = biz.GetUser_Belong_EmpId(empId, s.A),
                })
                    users[user.Key] = (user.Value.UserNo, user.Value.Name, user.Value.Belongs.Select(b => b.BelongNo).ToArray());
                foreach (var user in new Dictionary<string, User_CrewChat>
                {
                    ["GetUser_CrewChat(int)"] = biz.GetUser_CrewChat(s.A),
                    ["GetUser_CrewChat(string)"] = biz.GetUser_CrewChat("a_" + s.Id),
                })
                    users[user.Key] = (user.Value.UserNo, user.Value.Name, user.Value.Belongs.Select(b => b.BelongNo).ToArray());
                // Zero is never returned by an insert here; the read is expected to return null,
                // not throw.
                missing = biz.GetUser_Belong(0);
            }, viewer.Cookies);

            foreach (var user in users)
            {
                Assert.Equal(s.A, user.Value.UserNo);
                Assert.Equal((user.Key == "GetUser(int, language)" ? "ア " : "Alpha ") + s.Id, user.Value.Name);
                Assert.True(new[] { s.BelongA, s.BelongA2 }.SequenceEqual(user.Value.Belongs), user.Key);
            }
            Assert.Null(missing);
        }

        [Fact]
        public void Accounts_are_made_changed_disabled_and_signed_out()
        {
            string id = Unique();
            // Used at the end: its sessions are deleted and its cookies must no longer sign it in.
            var signedIn = mFixture.CreateSignedInUser();
            int userNo = 0, duplicate = -1, manager = 0;
            bool updated = false, personal = false, photo = false, password = false, disabled = false, signedOut = false;
            bool unknownEnabled = true, unknownPassword = true, sessions = false, noSessions = true;
            User read = null;
            bool listedDisabled = false, listedByDapper = false;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                userNo = biz.InsertUser(NewUser("u_" + id, "사용자 " + id, ""));
                // A second insert with the same UserID is expected to return 0 instead of a new
                // number.
                duplicate = biz.InsertUser(NewUser("u_" + id, "Other", ""));
                manager = biz.InsertFirstManager("m_" + id, "pw", "관리자", "Manager", "m@example.test");

                User user = NewUser("u_" + id, "바뀐 " + id, "Changed " + id);
                user.UserNo = userNo;
                // Stored dates are expected to come back on the same day with the time 23:59:59.
                user.EntranceDate = new DateTime(2020, 3, 5);
                updated = biz.UpdateUser(user);
                user.CellPhone = "010-" + id;
                user.BirthDate = new DateTime(1990, 1, 2);
                personal = biz.UpdateUser_Personal(user);
                user.UserPhoto = true;
                user.Photo = id + ".jpg";
                photo = biz.UpdateUser_Photo(user);
                password = biz.UpdateUser_Password(userNo, 0, DateTime.Now, "new-pw");
                disabled = biz.UpdateUser_Enabled(userNo, 0, DateTime.Now, false);
                // int.MaxValue names no user, so both updates are expected to report false.
                unknownEnabled = biz.UpdateUser_Enabled(int.MaxValue, 0, DateTime.Now, false);
                unknownPassword = biz.UpdateUser_Password(int.MaxValue, 0, DateTime.Now, "pw");
                read = biz.GetUser_Belong(userNo);

                // Reads through UserDac directly to check that the disabled user is listed as
                // disabled and that the Dapper list shows the changed default name.
                listedDisabled = new UserDac().GetDisabledUsers().Rows.Cast<System.Data.DataRow>().Any(r => (int)r["UserNo"] == userNo);
                listedByDapper = new UserDac().Dapper_GetAllUsers(true).Any(u => u.UserNo == userNo && u.Name == "바뀐 " + id);

                // The first delete removes the sessions from the sign-in and returns true; the
                // second finds none and returns false.
                sessions = biz.DeleteSessionUserNo(signedIn.UserNo);
                noSessions = biz.DeleteSessionUserNo(signedIn.UserNo);
            });
            // A separate request with the old cookies; GetCurrent must no longer be available
            // there.
            mFixture.InRequest(context => signedOut = !Authentication.UserInfoHelper.GetCurrent().IsAvailability, signedIn.Cookies);

            Assert.True(userNo > 0);
            Assert.Equal(0, duplicate);
            Assert.True(manager > 0);
            Assert.True(updated && personal && photo && password && disabled);
            Assert.False(unknownEnabled || unknownPassword);
            Assert.Equal("바뀐 " + id, read.Name_Default);
            Assert.Equal("Changed " + id, read.Name_EN);
            Assert.Equal("010-" + id, read.CellPhone);
            Assert.Equal(new DateTime(2020, 3, 5, 23, 59, 59), read.EntranceDate);
            Assert.Equal(new DateTime(1990, 1, 2, 23, 59, 59), read.BirthDate);
            Assert.Equal(id + ".jpg", read.Photo);
            // The password is read back exactly as it was given to UpdateUser_Password.
            Assert.Equal("new-pw", read.Password);
            Assert.False(read.Enabled);
            Assert.True(listedDisabled && listedByDapper);
            Assert.True(sessions && signedOut);
            Assert.False(noSessions);
        }

        [Fact]
        public void Memberships_are_added_moved_made_default_and_removed()
        {
            Staff s = MakeStaff();
            User user = null;
            bool moved = false, removed = false, removedAgain = true;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                // Moves A's second membership from Other to Root and makes it the default, so
                // after BelongA is deleted it is the only membership left.
                moved = biz.UpdateBelongToDepartment(new BelongToDepartment { BelongNo = s.BelongA2, DepartNo = s.Root, PositionNo = s.Position, IsDefault = true });
                removed = biz.DeleteBelongToDepartment(s.BelongA);
                // Deleting a membership that no longer exists is expected to return false.
                removedAgain = biz.DeleteBelongToDepartment(s.BelongA);
                user = biz.GetUser_Belong(s.A);
            });

            Assert.True(moved && removed);
            Assert.False(removedAgain);
            BelongToDepartment belong = Assert.Single(user.Belongs);
            Assert.Equal((s.BelongA2, s.Root, s.Position, true), (belong.BelongNo, belong.DepartNo, belong.PositionNo, belong.IsDefault));
        }

        [Fact]
        public void The_order_set_inside_a_department_leads_its_list_and_is_cleared()
        {
            Staff s = MakeStaff();
            int count = -1, afterOne = -1, afterAll = -1;
            bool deletedOne = false, deletedAll = false, deletedNone = true;
            List<int> order = null;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                // B is put before A, the opposite of the name order, so the list below shows that
                // the stored order is used.
                biz.InsertSortingEachDepartment(s.Depart, new List<int> { s.B, s.A });
                count = biz.GetCountOfSortingEachDepartment(s.Depart);
                order = biz.GetUsersOfDepartment(s.Depart).Select(u => u.UserNo).ToList();
                // The two-argument form removes one user's entry, and the count drops from 2 to 1;
                // the one-argument form removes all that remain.
                deletedOne = biz.DeleteSortingEachDepartment(s.Depart, s.B);
                afterOne = biz.GetCountOfSortingEachDepartment(s.Depart);
                deletedAll = biz.DeleteSortingEachDepartment(s.Depart);
                afterAll = biz.GetCountOfSortingEachDepartment(s.Depart);
                // Nothing is left to delete, so this call is expected to return false.
                deletedNone = biz.DeleteSortingEachDepartment(s.Depart);
            });

            Assert.Equal(2, count);
            Assert.Equal(new[] { s.B, s.A }, order);
            Assert.True(deletedOne && deletedAll);
            Assert.Equal((1, 0), (afterOne, afterAll));
            Assert.False(deletedNone);
        }

        [Fact]
        public void Skins_counts_and_room_members_are_read()
        {
            Staff s = MakeStaff();
            // Ticks of the current time serve as a room number that differs from run to run.
            long roomNo = DateTime.Now.Ticks;
            // Room members are inserted directly because no job writes this table; C is disabled
            // and has no photo.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "INSERT INTO T_CrewChat_UserList (RoomNo, UserNo) VALUES (@room, @a), (@room, @c)",
                ("room", roomNo), ("a", s.A), ("c", s.C));
            int before = 0, after = 0;
            bool unskinned = true, skinned = false;
            string skin = null;
            List<User_CrewChat_RoomNo> room = null;
            mFixture.InRequest(context =>
            {
                var biz = new UserBiz();
                before = biz.GetUsersCount();
                biz.InsertUser(NewUser("n_" + s.Id, "새 " + s.Id, ""));
                after = biz.GetUsersCount();
                unskinned = biz.IsUserSkin(s.A);
                // The skin name contains a single quote and must be read back unchanged.
                biz.SaveUserSkin(s.A, "dark'" + s.Id);
                skinned = biz.IsUserSkin(s.A);
                skin = biz.GetUserSkinName(s.A);
                User a = biz.GetUser_Belong(s.A);
                a.UserPhoto = true;
                a.Photo = s.Id + ".png";
                biz.UpdateUser_Photo(a);
                room = biz.GetCrewChat_RoomNo_UserList(roomNo);
            });

            Assert.True(after > before);
            Assert.False(unskinned);
            Assert.True(skinned);
            Assert.Equal("dark'" + s.Id, skin);
            // A has a photo flag and file, so its avatar points into the repository; C falls back
            // to the default avatar and comes back disabled.
            Assert.Equal(new[] { (s.A, true, "/Repository/UserPhoto/" + s.Id + ".png"), (s.C, false, "/Images/Avatar.jpg") },
                room.Select(u => (u.UserNo, u.Enabled, u.AvatarUrl)));
        }

        [Fact]
        public void Avatars_use_the_photo_file_when_it_is_under_the_web_root_and_the_fallback_otherwise()
        {
            Staff s = MakeStaff();
            // Only A's photo file is written to disk; B's photo names a file that does not exist,
            // so B should get the fallback.
            string folder = new Repository.RepositoryHelper().GetRepositoryRealPath("UserPhoto");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "a_" + s.Id + ".png");
            File.WriteAllBytes(file, new byte[] { 1 });
            var avatars = new List<(string Form, string A, string B)>();
            // The finally block deletes the file even when a call in the request throws.
            try
            {
                mFixture.InRequest(context =>
                {
                    var biz = new UserBiz();
                    foreach (var (userNo, photo) in new[] { (s.A, "a_" + s.Id + ".png"), (s.B, "b_" + s.Id + ".png") })
                    {
                        User user = biz.GetUser_Belong(userNo);
                        user.UserPhoto = true;
                        user.Photo = photo;
                        biz.UpdateUser_Photo(user);
                    }
                    // Single fails if a user is missing from a list or appears more than once.
                    string Of(IEnumerable<User> users, int userNo) => users.Single(u => u.UserNo == userNo).AvatarUrl;
                    List<User> all = biz.GetAllUsers();
                    avatars.Add(("GetAllUsers", Of(all, s.A), Of(all, s.B)));
                    List<User> depart = biz.GetUsersOfDepartment(s.Depart);
                    avatars.Add(("GetUsersOfDepartment", Of(depart, s.A), Of(depart, s.B)));
                    avatars.Add(("GetUser_Belong", biz.GetUser_Belong(s.A).AvatarUrl, biz.GetUser_Belong(s.B).AvatarUrl));
                });
            }
            finally
            {
                File.Delete(file);
            }

            foreach (var avatar in avatars)
            {
                // StartsWith allows anything appended after the file name, and a null URL counts
                // as a failure.
                Assert.True((avatar.A ?? "").StartsWith("/Repository/UserPhoto/a_" + s.Id + ".png"), avatar.Form + " " + avatar.A);
                // A null URL for B becomes "UserPhoto" and so fails; B must have a URL that does
                // not point into the photo folder.
                Assert.True(!(avatar.B ?? "UserPhoto").Contains("UserPhoto"), avatar.Form + " " + avatar.B);
            }
        }
    }
}
