/*
 * Tests the organisation business classes against a live database, inside requests run by the
 * shared WebFixture: department trees and their names per language, positions and duties, shared
 * and personal groups, and users' extra fields. Each test tags the rows it creates with a value
 * from Unique, so names left by earlier runs do not clash, and reads them back through the same
 * Biz classes that wrote them. Tests that pass a signed-in user's cookies to InRequest make the
 * Biz classes choose names in that user's language. AddDepartment and AddUser insert fixture rows,
 * and Find and Children walk the nested lists that GetDepartments returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Departments, positions and duties, shared and personal groups, and the users' extra fields.
    /// </summary>
    [Collection("web")]
    public class DepartmentsTests
    {
        /// <summary>
        /// Given by xUnit from the "web" collection, so every test class in it shares one fixture
        /// and its database.
        /// </summary>
        private readonly WebFixture mFixture;

        public DepartmentsTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// Takes the first 10 of the 32 hex digits of a GUID in "N" format (no hyphens), short
        /// enough to sit inside names and user IDs.
        /// </summary>
        private static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Inserts a department under parentNo, where 0 makes it a root, and returns the new
        /// DepartNo. The English name is left empty and the short name repeats the default name.
        /// </summary>
        private static int AddDepartment(DepartmentBiz biz, int parentNo, string name, bool enabled = true)
        {
            return biz.InsertDepartment(new Department
            {
                ModDate = DateTime.Now,
                ParentNo = parentNo,
                Name_Default = name,
                Name_EN = "",
                ShortName = name,
                Enabled = enabled
            });
        }

        /// <summary>
        /// Depth-first search through the nested tree: a node is checked before its children, and
        /// the first match is returned. A null ChildDepartments list counts as empty, so leaves do
        /// not throw. Returns null when no node has the number.
        /// </summary>
        private static Department Find(List<Department> tree, int departNo)
        {
            foreach (Department department in tree)
            {
                if (department.DepartNo == departNo)
                    return department;
                Department found = Find(department.ChildDepartments ?? new List<Department>(), departNo);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The department must be in the tree and have a non-null child list; otherwise Find's null
        /// or the null list throws here. The numbers come back in the order GetDepartments put the
        /// children.
        /// </summary>
        private static int[] Children(List<Department> tree, int departNo)
        {
            return Find(tree, departNo).ChildDepartments.Select(d => d.DepartNo).ToArray();
        }

        [Fact]
        public void Departments_make_a_tree_that_moves_reorders_and_hides_disabled_ones()
        {
            string id = Unique();
            // Taken a second early so that each change the test makes is stamped after it, for the
            // GetDepartments_Mod check at the end.
            DateTime start = DateTime.Now.AddSeconds(-1);
            mFixture.InRequest(context =>
            {
                var biz = new DepartmentBiz();
                int root = AddDepartment(biz, 0, "Root " + id);
                int first = AddDepartment(biz, root, "First " + id);
                int second = AddDepartment(biz, root, "Second " + id);
                // Created disabled, so the default GetDepartments call leaves it out of the tree.
                int off = AddDepartment(biz, root, "Off " + id, enabled: false);
                int leaf = AddDepartment(biz, first, "Leaf " + id);

                // With no arguments this returns the nested tree of enabled departments only.
                List<Department> tree = biz.GetDepartments();
                Assert.Equal(new[] { first, second }, Children(tree, root));
                Assert.Equal(new[] { leaf }, Children(tree, first));
                // The second argument set to true brings the disabled department into the tree,
                // placed after its enabled siblings.
                Assert.Equal(new[] { first, second, off }, Children(biz.GetDepartments(false, true), root));
                // Passing true alone gives a flat list: ParentNo is still filled in, but
                // ChildDepartments stays null.
                Department flatLeaf = biz.GetDepartments(true).Single(d => d.DepartNo == leaf);
                Assert.Equal(first, flatLeaf.ParentNo);
                Assert.Null(flatLeaf.ChildDepartments);

                // The 0 passed after the department number is the same in every update call in
                // these tests. Each update reports true when it changed a row.
                Assert.True(biz.UpdateDepartment_ParentNo(leaf, 0, DateTime.Now, root));
                Assert.True(biz.UpdateDepartment_SortNo(second, 0, DateTime.Now, 1));
                Assert.True(biz.UpdateDepartment_Enabled(off, 0, DateTime.Now, true));
                tree = biz.GetDepartments();
                // After the move and the re-enable, the root holds four children, and second now
                // comes first because of its new sort number.
                Assert.Equal(new[] { second, first, off, leaf }, Children(tree, root));
                Assert.Empty(Children(tree, first));

                // The moved leaf appears among the departments changed since start, with its new
                // parent.
                Assert.Contains(biz.GetDepartments_Mod(start), d => d.DepartNo == leaf && d.ParentNo == root);
            });
        }

        [Fact]
        public void Department_names_are_set_one_by_one_or_together_and_read_in_the_users_language()
        {
            string id = Unique();
            // A user whose language is JP, so Name is read in Japanese while that user's cookies
            // are on the request.
            SignedInUser user = mFixture.CreateSignedInUser("JP");
            mFixture.InRequest(context =>
            {
                int departNo = AddDepartment(new DepartmentBiz(), 0, "Name " + id);
                var biz = new DepartmentBiz();
                Assert.True(biz.UpdateDepartment_Name_EN(departNo, 0, DateTime.Now, "EN " + id));
                Assert.True(biz.UpdateDepartment_Name_CH(departNo, 0, DateTime.Now, "CH " + id));
                Assert.True(biz.UpdateDepartment_Name_JP(departNo, 0, DateTime.Now, "JP " + id));
                Assert.True(biz.UpdateDepartment_Name_VN(departNo, 0, DateTime.Now, "VN " + id));
                Assert.True(biz.UpdateDepartment_ShortName(departNo, 0, DateTime.Now, "S" + id));
                Assert.True(biz.UpdateDepartment_Name(departNo, 0, DateTime.Now, "KO " + id));

                // Name follows the user's language (JP here), while Name_Default keeps the value
                // written by UpdateDepartment_Name.
                Department department = new DepartmentBiz().GetDepartment(departNo);
                Assert.Equal("JP " + id, department.Name);
                Assert.Equal("KO " + id, department.Name_Default);
                Assert.Equal("S" + id, department.ShortName);

                // Writes all names in one call. The Japanese name is passed empty, so on the next
                // read Name falls back to the default name, as the next assertions show.
                Assert.True(biz.UpdateDepartment_Names(departNo, 0, DateTime.Now, "KO2", "", "S2", "CH2", "", "VN2", ""));
                department = new DepartmentBiz().GetDepartment(departNo);
                Assert.Equal("KO2", department.Name);
                Assert.Equal(("", "CH2", "VN2", "S2"), (department.Name_EN, department.Name_CH, department.Name_VN, department.ShortName));
                // An unknown number gives null, not an exception.
                Assert.Null(new DepartmentBiz().GetDepartment(-1));
            }, user.Cookies);
        }

        /// <summary>
        /// Each row sets the signed-in user's language and the name expected. The department has no
        /// Japanese name, so JP gets the default (KO) one, and FR, which is not among the listed
        /// names, gets the English one.
        /// </summary>
        [Theory]
        [InlineData("KO", "KO")]
        [InlineData("EN", "EN")]
        [InlineData("CH", "CH")]
        [InlineData("JP", "KO")]
        [InlineData("VN", "VN")]
        [InlineData("FR", "EN")]
        public void Department_lists_name_each_department_in_the_users_language_or_its_fallback(string languageCode, string expected)
        {
            string id = Unique();
            SignedInUser user = mFixture.CreateSignedInUser(languageCode);
            mFixture.InRequest(context =>
            {
                var biz = new DepartmentBiz();
                int departNo = AddDepartment(biz, 0, "KO " + id);
                biz.UpdateDepartment_Names(departNo, 0, DateTime.Now, "KO " + id, "EN " + id, "", "CH " + id, "", "VN " + id, "");

                // The flat list and the tree must choose the same language name.
                Assert.Equal(expected + " " + id, biz.GetDepartments(true).Single(d => d.DepartNo == departNo).Name);
                Assert.Equal(expected + " " + id, biz.GetDepartments().Single(d => d.DepartNo == departNo).Name);
            }, user.Cookies);
        }

        [Fact]
        public void Positions_and_duties_take_names_per_language_an_order_and_an_enabled_state()
        {
            string id = Unique();
            SignedInUser user = mFixture.CreateSignedInUser("VN");
            mFixture.InRequest(context =>
            {
                var biz = new PositionBiz();
                // Position names per language are passed as empty strings. Only the default name
                // is set here.
                int lead = biz.InsertPosition(new Position { ModDate = DateTime.Now, Name_Default = "Lead " + id, Name_EN = "", Name_CH = "", Name_JP = "", Name_VN = "" });
                int staff = biz.InsertPosition(new Position { ModDate = DateTime.Now, Name_Default = "Staff " + id, Name_EN = "", Name_CH = "", Name_JP = "", Name_VN = "" });
                Assert.True(lead > 0 && staff > 0);
                // A second position with a default name already in use is refused with a negative
                // number, not an exception.
                Assert.True(biz.InsertPosition(new Position { ModDate = DateTime.Now, Name_Default = "Lead " + id, Name_EN = "", Name_CH = "", Name_JP = "", Name_VN = "" }) < 0);
                Assert.True(biz.UpdatePosition_Name(lead, 0, DateTime.Now, "Chief " + id));
                Assert.True(biz.UpdatePosition_Name_EN(lead, 0, DateTime.Now, "EN"));
                Assert.True(biz.UpdatePosition_Name_CH(lead, 0, DateTime.Now, "CH"));
                Assert.True(biz.UpdatePosition_Name_JP(lead, 0, DateTime.Now, "JP"));
                Assert.True(biz.UpdatePosition_Name_VN(lead, 0, DateTime.Now, "VN " + id));
                // Sort number 1 puts staff at the head of GetPositions, as checked next.
                Assert.True(biz.UpdatePosition_SortNo(staff, 0, DateTime.Now, 1));

                List<Position> positions = biz.GetPositions();
                Assert.Equal(staff, positions[0].PositionNo);
                Position chief = positions.Single(p => p.PositionNo == lead);
                // The user's language is VN, so lead is read by its Vietnamese name. Staff has
                // none and falls back to its default name.
                Assert.Equal(("VN " + id, "Staff " + id), (chief.Name, positions[0].Name));
                Assert.Equal(("Chief " + id, "EN", "CH", "JP"), (chief.Name_Default, chief.Name_EN, chief.Name_CH, chief.Name_JP));

                // Disabling hides the position from GetPositions(); passing true still lists it,
                // and GetPosition reads it whatever its state.
                Assert.True(biz.UpdatePosition_Enabled(lead, 0, DateTime.Now, false));
                Assert.DoesNotContain(biz.GetPositions(), p => p.PositionNo == lead);
                Assert.Contains(biz.GetPositions(true), p => p.PositionNo == lead);
                Assert.False(biz.GetPosition(lead).Enabled);
                Assert.Null(biz.GetPosition(-1));

                // Duties use the same rules as positions: a repeated default name is refused with
                // a negative number.
                int head = biz.InsertDuty(new Duty { ModDate = DateTime.Now, Name_Default = "Head " + id, Name_EN = "", Name_CH = "", Name_JP = "", Name_VN = "" });
                int aide = biz.InsertDuty(new Duty { ModDate = DateTime.Now, Name_Default = "Aide " + id, Name_EN = "", Name_CH = "", Name_JP = "", Name_VN = "" });
                Assert.True(biz.InsertDuty(new Duty { ModDate = DateTime.Now, Name_Default = "Aide " + id, Name_EN = "", Name_CH = "", Name_JP = "", Name_VN = "" }) < 0);
                Assert.True(biz.UpdateDuty_Name(head, 0, DateTime.Now, "Boss " + id));
                Assert.True(biz.UpdateDuty_Name_EN(head, 0, DateTime.Now, "EN"));
                Assert.True(biz.UpdateDuty_Name_CH(head, 0, DateTime.Now, "CH"));
                Assert.True(biz.UpdateDuty_Name_JP(head, 0, DateTime.Now, "JP"));
                Assert.True(biz.UpdateDuty_Name_VN(aide, 0, DateTime.Now, "VN " + id));
                Assert.True(biz.UpdateDuty_SortNo(aide, 0, DateTime.Now, 1));
                Assert.True(biz.UpdateDuty_Enabled(head, 0, DateTime.Now, false));

                // Passing true includes the disabled head. Aide's sort number puts it first, and
                // it is read by its Vietnamese name.
                List<Duty> duties = biz.GetDuties(true);
                Assert.Equal(("VN " + id, "Boss " + id), (duties[0].Name, duties.Single(d => d.DutyNo == head).Name));
                Assert.DoesNotContain(biz.GetDuties(), d => d.DutyNo == head);
                Assert.Equal(("Boss " + id, "EN", "CH", "JP"), (biz.GetDuty(head).Name_Default, biz.GetDuty(head).Name_EN, biz.GetDuty(head).Name_CH, biz.GetDuty(head).Name_JP));
                Assert.Null(biz.GetDuty(-1));
            }, user.Cookies);
        }

        /// <summary>
        /// Inserts an enabled user whose English name is the given name plus " EN", then links it
        /// to departNo as its default department. A departNo of 0 leaves the user with no
        /// department.
        /// </summary>
        private static int AddUser(string userID, string name, int departNo)
        {
            int userNo = new UserBiz().InsertUser(new User
            {
                ModDate = DateTime.Now,
                UserID = userID,
                Password = "",
                Name_Default = name,
                Name_EN = name + " EN",
                Name_CH = "",
                Name_JP = "",
                Name_VN = "",
                MailAddress = userID + "@example.com",
                CellPhone = "",
                CompanyPhone = "",
                ExtensionNumber = "",
                EntranceDate = DateTime.Today,
                BirthDate = DateTime.Today,
                Photo = "",
                Enabled = true
            });
            if (departNo != 0)
                new UserBiz().InsertBelongToDepartment(new BelongToDepartment { UserNo = userNo, DepartNo = departNo, IsDefault = true });
            return userNo;
        }

        [Fact]
        public void Shared_groups_keep_members_with_their_departments_and_an_order()
        {
            string id = Unique();
            mFixture.InRequest(context =>
            {
                int departNo = AddDepartment(new DepartmentBiz(), 0, "Group depart " + id);
                int ann = AddUser("ann" + id, "Ann", departNo);
                int bob = AddUser("bob" + id, "Bob", 0);
                // Ann's department is read both through the Biz list and through the raw DataTable
                // of the Dac. The first row of that table is expected to be this department.
                Assert.Contains(new DepartmentBiz().Organization_GetDepartmentsByUser(ann), d => d.DepartNo == departNo);
                Assert.Equal(departNo, (int)new DepartmentDac().Organization_GetDepartmentsByUserList(ann).Rows[0]["DepartNo"]);

                var biz = new CommonBiz();
                long first = biz.InsertCommonGroup(new CommonGroup { ModDate = DateTime.Now, Name = "First " + id });
                long second = biz.InsertCommonGroup(new CommonGroup { ModDate = DateTime.Now, Name = "Second " + id });
                Assert.True(biz.UpdateCommonGroup_Name(new CommonGroup { GroupNo = first, ModDate = DateTime.Now, Name = "Team " + id }));
                Assert.True(biz.UpdateCommonGroup_SortNo(new CommonGroup { GroupNo = second, ModDate = DateTime.Now, SortNo = 1 }));
                // The member list is stored in the given order, bob before ann, and is read back
                // in that order.
                Assert.True(biz.UpdateCommonGroup_ListOfUsers(new CommonGroup { GroupNo = first, ModDate = DateTime.Now, ListOfUsers = new List<int> { bob, ann } }));

                // Sort number 1 puts the second group first in GetCommonGroups.
                Assert.Equal(second, biz.GetCommonGroups()[0].GroupNo);
                CommonGroup group = biz.GetCommonGroup(first);
                Assert.Equal("Team " + id, group.Name);
                Assert.Equal(new List<int> { bob, ann }, group.ListOfUsers);
                List<User> members = biz.GetUsersOfCommonGroup(first);
                Assert.Equal(new[] { bob, ann }, members.Select(u => u.UserNo));
                // This request carries no user cookies, and the member name read is the English
                // one. Bob has no department, so his DepartNo is 0.
                Assert.Equal(("Ann EN", "Group depart " + id, 0), (members[1].Name, members[1].DepartName, members[0].DepartNo));

                Assert.True(biz.DeleteCommonGroup(second));
                Assert.Null(biz.GetCommonGroup(second));
            });
        }

        [Fact]
        public void Personal_groups_list_organisation_members_before_outsiders()
        {
            string id = Unique();
            mFixture.InRequest(context =>
            {
                int owner = AddUser("own" + id, "Owner", 0);
                int member = AddUser("mem" + id, "Member", 0);
                var biz = new PersonalBiz();
                long friends = biz.InsertPersonalGroup(new PersonalGroup { UserNo = owner, ModDate = DateTime.Now, Name = "Friends" });
                long family = biz.InsertPersonalGroup(new PersonalGroup { UserNo = owner, ModDate = DateTime.Now, Name = "Family" });
                // Group names must be unique for one owner: a repeated "Family" gets a negative
                // number.
                Assert.True(biz.InsertPersonalGroup(new PersonalGroup { UserNo = owner, ModDate = DateTime.Now, Name = "Family" }) < 0);
                Assert.True(biz.UpdatePersonalGroup_Name(new PersonalGroup { GroupNo = friends, ModDate = DateTime.Now, Name = "Mates" }));
                Assert.True(biz.UpdatePersonalGroup_SortNo(new PersonalGroup { GroupNo = family, ModDate = DateTime.Now, SortNo = 1 }));
                // Personal groups hold user numbers as strings, unlike shared groups, which hold
                // ints.
                Assert.True(biz.UpdatePersonalGroup_ListOfUsers(new PersonalGroup { GroupNo = friends, ModDate = DateTime.Now, ListOfUsers = new List<string> { member.ToString() } }));
                // Address-book entries are written by no job of the platform.
                WebFixture.Sql(Configuration.ConnectionStrings.WelmeVex_Company,
                    "INSERT INTO Organization_PersonalGroupContacts (GroupNo, Name, MailAddress, Company) VALUES (@g, 'Outsider', 'out@example.com', 'Elsewhere')",
                    ("g", friends));

                // Family's sort number 1 puts it before friends.
                Assert.Equal(new[] { family, friends }, biz.GetPersonalGroups(owner).Select(g => g.GroupNo));
                PersonalGroup group = biz.GetPersonalGroup(friends);
                Assert.Equal(("Mates", owner), (group.Name, group.UserNo));
                Assert.Equal(new List<string> { member.ToString() }, group.ListOfUsers);
                List<SimpleContact> contacts = biz.GetUsersOfPersonalGroup(friends);
                Assert.Equal(2, contacts.Count);
                // Organisation members come first, with Seq -1 as the marker that the entry is a
                // user.
                Assert.Equal((member, -1, "Member EN"), (contacts[0].UserNo, contacts[0].Seq, contacts[0].Name));
                // Address-book contacts come after, with UserNo -1, a positive Seq and their
                // company in DepartName.
                Assert.Equal((-1, "Outsider", "Elsewhere"), (contacts[1].UserNo, contacts[1].Name, contacts[1].DepartName));
                Assert.True(contacts[1].Seq > 0);

                // Deleting the group also leaves no contacts to list for it.
                Assert.True(biz.DeletePersonalGroup(friends));
                Assert.Null(biz.GetPersonalGroup(friends));
                Assert.Empty(biz.GetUsersOfPersonalGroup(friends));
            });
        }

        [Fact]
        public void Extra_fields_keep_combo_options_and_each_users_value()
        {
            string id = Unique();
            mFixture.InRequest(context =>
            {
                int userNo = AddUser("add" + id, "Added", 0);
                var fields = new UsersInfoAddfieldBiz();
                // Two extra fields for the user: size is enabled, and note is inserted disabled.
                int size = fields.InsertInfoAddfield(new UsersInfoAddfield { UserNo = userNo, Code = "size" + id, Name = "Size", Type = 2, ModAuth = true, Enabled = true, DisPlay = true });
                int note = fields.InsertInfoAddfield(new UsersInfoAddfield { UserNo = userNo, Code = "note" + id, Name = "Note", Type = 1, Enabled = false, DisPlay = true });
                var options = new UsersInfoAddfieldSubBiz();
                // Options hang off a field through No. Each option gets its own NoSub.
                int small = options.InsertInfoAddfield_Sub(new UsersInfoAddfieldSub { No = size, Code = "S", Name = "Small", Enabled = true });
                int large = options.InsertInfoAddfield_Sub(new UsersInfoAddfieldSub { No = size, Code = "L", Name = "Lage", Enabled = true });
                // The Dac call renames the option inserted as "Lage" to "Large", and the options
                // then read back with large before small.
                Assert.True(new UsersInfoAddfieldSubDac().UpdateInfoAddfield_Sub(size, large, userNo, 0, "L", "Large", 0, true));
                // The field update renames size and gives it sort number 5, after note's 4 set
                // next, so note is listed first.
                Assert.True(fields.UpdateInfoAddfield(new UsersInfoAddfield { No = size, UserNo = userNo, Code = "size" + id, Name = "Shirt size", Type = 2, SortNo = 5, ModAuth = true, Enabled = true, DisPlay = true }));
                Assert.True(fields.UpdateInfoAddfield_SortNo(note, 0, DateTime.Now, 4));

                Assert.Equal(new[] { large, small }, options.GetInfoAddfield_Subs(size).Select(o => o.NoSub));
                Assert.Contains(options.GetInfoAddfield_ALLSubs(), o => o.NoSub == small && o.No == size);
                Assert.Equal(new[] { note, size }, fields.GetUsersInfoAddfields().Where(f => f.No == size || f.No == note).Select(f => f.No));

                var users = new UserBiz();
                // Stores the value "L" under the field code for this user. A false return would
                // mean the user number was unknown, as the last test shows.
                Assert.True(users.Update_Addfields(userNo, "add" + id, "L", "size" + id));
                Assert.Equal("L", users.Get_Scalar_UserAddfields(userNo, "size" + id));
                // A field with no stored value reads as an empty string, not null.
                Assert.Equal("", users.Get_Scalar_UserAddfields(userNo, "note" + id));
                // User numbers with no value, here -1, are left out of the dictionary, not mapped
                // to empty.
                Assert.Equal(new Dictionary<int, string> { { userNo, "L" } }, users.GetUserAddfields(new[] { userNo, -1 }, "size" + id));

                // Each entry joins the field title, the stored value and the matching option's
                // name. Disabled fields such as note are left out.
                UserAddfield value = users.GetInfoAddfield_UserNo(userNo).Single(f => f.code == "size" + id);
                Assert.Equal(("Shirt size", "L", "Large"), (value.title, value.value, value.valuename));
                Assert.DoesNotContain(users.GetInfoAddfield_UserNo(userNo), f => f.code == "note" + id);
                // This Organization_ variant lists disabled fields too, with an empty Value, and
                // gives each field its options in Subitem.
                UsersInfoAddfield all = fields.Organization_GetInfoAddfield_UserNo(userNo).Single(f => f.No == note);
                Assert.Equal(("", false), (all.Value, all.Enabled));
                Assert.Equal(2, fields.Organization_GetInfoAddfield_UserNo(userNo).Single(f => f.No == size).Subitem.Count);
            });
        }

        /// <summary>
        /// Update and delete calls on a number that does not exist return false; none of them
        /// throws.
        /// </summary>
        [Fact]
        public void Changes_to_an_unknown_number_report_false()
        {
            mFixture.InRequest(context =>
            {
                Assert.False(new DepartmentBiz().UpdateDepartment_Enabled(-1, 0, DateTime.Now, true));
                Assert.False(new DepartmentBiz().UpdateDepartment_SortNo(-1, 0, DateTime.Now, 1));
                Assert.False(new PositionBiz().UpdatePosition_Name(-1, 0, DateTime.Now, "x"));
                Assert.False(new PositionBiz().UpdateDuty_SortNo(-1, 0, DateTime.Now, 1));
                Assert.False(new CommonBiz().DeleteCommonGroup(-1));
                Assert.False(new PersonalBiz().UpdatePersonalGroup_SortNo(new PersonalGroup { GroupNo = -1, ModDate = DateTime.Now }));
                Assert.False(new UsersInfoAddfieldBiz().UpdateInfoAddfield_SortNo(-1, 0, DateTime.Now, 1));
                Assert.False(new UserBiz().Update_Addfields(-1, "", "value", "key"));
            });
        }
    }
}
