/*
 * Turns widget, category and placement rows from WidgetDac into model objects and passes edits
 * back as flat argument lists. Categories are rebuilt into a tree by matching ParentNo to
 * CategoryNo, with 0 marking a root. Three placement kinds are handled: board placements of a
 * catalogue widget, initial placements with no board or z-order, and user placements whose
 * free-form WidgetData is kept as a JSON object string in the row. Deleting a user placement also
 * removes its folder under the repository before the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Main.DataModel;
using WelmeVex.Platform.Main.DataAccess;
using Newtonsoft.Json;

namespace WelmeVex.Platform.Main.Business
{
    public class WidgetBiz : BaseBiz
    {
        private WidgetDac mWidgetDac = new WidgetDac();

        /// <summary>
        /// Returns two views of one tree: RootCategories holds only ParentNo 0 entries with
        /// children nested, and AllCategories holds every reachable node flat. Rows whose parent
        /// chain never reaches 0 appear in neither.
        /// </summary>
        public WidgetCategoryCollection GetWidgetCategories(bool alsoDisabled)
        {
            var dtCategories = mWidgetDac.GetWidgetCategories(alsoDisabled);
            var lAllCategories = new List<WidgetCategory>();
            var lRootCategories = new List<WidgetCategory>();

            WidgetCategory category = null;
            var parentNo = 0;

            // Select() with no filter returns all rows, and the whole table is scanned once here
            // and once per category node in GetChildCategories, so the cost grows with rows times
            // categories.
            foreach (var r in dtCategories.Select().Where(t => (Int32)t["ParentNo"] == 0).ToArray())
            {
                parentNo = (Int32)r["CategoryNo"];

                // Children are built and added to lAllCategories inside this initializer, before
                // the root itself is added, so AllCategories is children-first: root 1 with child
                // 2 with child 3 yields [3, 2, 1].
                category = new WidgetCategory
                {
                    CategoryNo = parentNo,
                    ModUserNo = (Int32)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    ParentNo = (Int32)r["ParentNo"],
                    Name = (String)r["Name"],
                    Enabled = (Boolean)r["Enabled"],
                    ChildCategories = GetChildCategories(dtCategories, lAllCategories, parentNo)
                };

                lAllCategories.Add(category);
                lRootCategories.Add(category);
            }

            return new WidgetCategoryCollection
            {
                AllCategories = lAllCategories,
                RootCategories = lRootCategories
            };
        }

        /// <summary>
        /// Depth-first recursion that returns the direct children of parentNo, each with its own
        /// subtree, and appends every visited node to the shared lAllCategories as a side effect.
        /// </summary>
        List<WidgetCategory> GetChildCategories(DataTable dtCategories, List<WidgetCategory> lAllCategories, Int32 parentNo)
        {
            var lChildCategories = new List<WidgetCategory>();

            WidgetCategory category = null;
            var currentParentNo = 0;

            // Sibling order follows row order in dtCategories.
            foreach (var r in dtCategories.Select().Where(t => (Int32)t["ParentNo"] == parentNo).ToArray())
            {
                currentParentNo = (Int32)r["CategoryNo"];

                category = new WidgetCategory
                {
                    CategoryNo = currentParentNo,
                    ModUserNo = (Int32)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    ParentNo = (Int32)r["ParentNo"],
                    Name = (String)r["Name"],
                    Enabled = (Boolean)r["Enabled"],
                    ChildCategories = GetChildCategories(dtCategories, lAllCategories, currentParentNo)
                };

                // Each child is appended to the flat list only after its own subtree, keeping the
                // children-first order.
                lAllCategories.Add(category);

                lChildCategories.Add(category);
            }

            return lChildCategories;
        }

        /// <summary>
        /// Every mapped column is cast directly, so a DBNull in any of them throws
        /// InvalidCastException; the same holds for each mapping in this class.
        /// </summary>
        public List<Widget> GetWidgets(Int32 categoryNo)
        {
            var dtWidgets = mWidgetDac.GetWidgets(categoryNo);
            var lWidgets = new List<Widget>();

            foreach (var r in dtWidgets.Rows.Cast<System.Data.DataRow>())
            {
                lWidgets.Add(new Widget
                {
                    WidgetNo = (Int32)r["WidgetNo"],
                    ModUserNo = (Int32)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    Name = (String)r["Name"],
                    CategoryNo = (Int32)r["CategoryNo"],
                    Width = (Int32)r["Width"],
                    Height = (Int32)r["Height"],
                    ControlUrl = (String)r["ControlUrl"],
                    IsCompany = (Boolean)r["IsCompany"],
                    Enabled = (Boolean)r["Enabled"]
                });
            }

            return lWidgets;
        }

        public Widget GetWidget(Int32 widgetNo)
        {
            var dr = mWidgetDac.GetWidget(widgetNo);

            // No matching row gives null.
            if (dr == null)
                return null;

            return new Widget
            {
                WidgetNo = (Int32)dr["WidgetNo"],
                ModUserNo = (Int32)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                Name = (String)dr["Name"],
                CategoryNo = (Int32)dr["CategoryNo"],
                Width = (Int32)dr["Width"],
                Height = (Int32)dr["Height"],
                ControlUrl = (String)dr["ControlUrl"],
                IsCompany = (Boolean)dr["IsCompany"],
                Enabled = (Boolean)dr["Enabled"]
            };
        }

        /// <summary>
        /// Each row also carries WidgetName and ControlUrl, so a board can be drawn from this list
        /// without a GetWidget call per placement.
        /// </summary>
        public List<WidgetPlacement> GetWidgetPlacements(Int32 boardNo)
        {
            var dtPlacements = mWidgetDac.GetWidgetPlacements(boardNo);
            var lPlacements = new List<WidgetPlacement>();

            foreach (var r in dtPlacements.Rows.Cast<System.Data.DataRow>())
            {
                lPlacements.Add(new WidgetPlacement
                {
                    PlaceNo = (Int32)r["PlaceNo"],
                    ModUserNo = (Int32)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    WidgetNo = (Int32)r["WidgetNo"],
                    BoardNo = (Int32)r["BoardNo"],
                    IsFixed = (Boolean)r["IsFixed"],
                    Left = (Int32)r["Left"],
                    Top = (Int32)r["Top"],
                    Width = (Int32)r["Width"],
                    Height = (Int32)r["Height"],
                    ZIndex = (Int32)r["ZIndex"],
                    WidgetName = (String)r["WidgetName"],
                    ControlUrl = (String)r["ControlUrl"]
                });
            }

            return lPlacements;
        }

        /// <summary>
        /// PlaceNo is not sent; the Int32 returned by the DAC is passed back unchanged.
        /// </summary>
        public Int32 InsertWidgetPlacement(WidgetPlacement placement)
        {
            return mWidgetDac.InsertWidgetPlacement(placement.ModUserNo, placement.ModDate, placement.WidgetNo, placement.BoardNo, placement.IsFixed, placement.Left, placement.Top, placement.Width, placement.Height, placement.ZIndex);
        }

        public Boolean UpdateWidgetPlacement(WidgetPlacement placement)
        {
            // Unlike insert, PlaceNo identifies the row, and every other field is sent, so
            // properties left unset on placement reach the DAC as their default values.
            return mWidgetDac.UpdateWidgetPlacement(placement.PlaceNo, placement.ModUserNo, placement.ModDate, placement.WidgetNo, placement.BoardNo, placement.IsFixed, placement.Left, placement.Top, placement.Width, placement.Height, placement.ZIndex);
        }

        public Boolean DeleteWidgetPlacement(Int32 placeNo)
        {
            return mWidgetDac.DeleteWidgetPlacement(placeNo);
        }

        /// <summary>
        /// The initial placement model carries no BoardNo or ZIndex, so these entries are tied to
        /// no board or stacking order.
        /// </summary>
        public List<InitialWidgetPlacement> GetInitialWidgetPlacements()
        {
            var dtPlacements = mWidgetDac.GetInitialWidgetPlacements();
            var lPlacements = new List<InitialWidgetPlacement>();

            foreach (var r in dtPlacements.Rows.Cast<System.Data.DataRow>())
            {
                lPlacements.Add(new InitialWidgetPlacement
                {
                    PlaceNo = (Int32)r["PlaceNo"],
                    ModUserNo = (Int32)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    WidgetNo = (Int32)r["WidgetNo"],
                    IsFixed = (Boolean)r["IsFixed"],
                    Left = (Int32)r["Left"],
                    Top = (Int32)r["Top"],
                    Width = (Int32)r["Width"],
                    Height = (Int32)r["Height"],
                    WidgetName = (String)r["WidgetName"],
                    ControlUrl = (String)r["ControlUrl"]
                });
            }

            return lPlacements;
        }

        /// <summary>
        /// Mirrors InsertWidgetPlacement without board number and z-index.
        /// </summary>
        public Int32 InsertInitialWidgetPlacement(InitialWidgetPlacement placement)
        {
            return mWidgetDac.InsertInitialWidgetPlacement(placement.ModUserNo, placement.ModDate, placement.WidgetNo, placement.IsFixed, placement.Left, placement.Top, placement.Width, placement.Height);
        }

        public Boolean UpdateInitialWidgetPlacement(InitialWidgetPlacement placement)
        {
            // Identified by PlaceNo like UpdateWidgetPlacement; all other fields are sent.
            return mWidgetDac.UpdateInitialWidgetPlacement(placement.PlaceNo, placement.ModUserNo, placement.ModDate, placement.WidgetNo, placement.IsFixed, placement.Left, placement.Top, placement.Width, placement.Height);
        }

        public Boolean DeleteInitialWidgetPlacement(Int32 placeNo)
        {
            return mWidgetDac.DeleteInitialWidgetPlacement(placeNo);
        }

        /// <summary>
        /// WidgetData is stored per row as a JSON object string; with Json.NET, {"title":"A","n":2}
        /// becomes keys title and n, where 2 is read as an Int64 and any nested object as a JObject
        /// rather than a plain dictionary.
        /// </summary>
        public List<UserWidgetPlacement> GetUserWidgetPlacements(Int32 boardNo)
        {
            var dtPlacements = mWidgetDac.GetUserWidgetPlacements(boardNo);
            var lPlacements = new List<UserWidgetPlacement>();

            foreach (var r in dtPlacements.Rows.Cast<System.Data.DataRow>())
            {
                var widgetData = JsonConvert.DeserializeObject<Dictionary<String, Object>>((String)r["WidgetData"]);

                lPlacements.Add(new UserWidgetPlacement
                {
                    PlaceNo = (Int32)r["PlaceNo"],
                    ModUserNo = (Int32)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    BoardNo = (Int32)r["BoardNo"],
                    TypeNo = (Int32)r["TypeNo"],
                    WidgetData = widgetData,
                    Left = (Int32)r["Left"],
                    Top = (Int32)r["Top"],
                    Width = (Int32)r["Width"],
                    Height = (Int32)r["Height"],
                    ZIndex = (Int32)r["ZIndex"]
                });
            }

            return lPlacements;
        }

        /// <summary>
        /// Same mapping as one row of GetUserWidgetPlacements, fetched by placement number.
        /// </summary>
        public UserWidgetPlacement GetUserWidgetPlacement(Int32 placeNo)
        {
            var dr = mWidgetDac.GetUserWidgetPlacement(placeNo);
            var widgetData = JsonConvert.DeserializeObject<Dictionary<String, Object>>((String)dr["WidgetData"]);

            return new UserWidgetPlacement
            {
                PlaceNo = (Int32)dr["PlaceNo"],
                ModUserNo = (Int32)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                BoardNo = (Int32)dr["BoardNo"],
                TypeNo = (Int32)dr["TypeNo"],
                WidgetData = widgetData,
                Left = (Int32)dr["Left"],
                Top = (Int32)dr["Top"],
                Width = (Int32)dr["Width"],
                Height = (Int32)dr["Height"],
                ZIndex = (Int32)dr["ZIndex"]
            };
        }

        public Int32 InsertUserWidgetPlacement(UserWidgetPlacement placement)
        {
            // WidgetData is serialized back to the JSON object string that the Get methods parse.
            return mWidgetDac.InsertUserWidgetPlacement(placement.ModUserNo, placement.ModDate, placement.BoardNo, placement.TypeNo, JsonConvert.SerializeObject(placement.WidgetData), placement.Left, placement.Top, placement.Width, placement.Height, placement.ZIndex);
        }

        public Boolean UpdateUserWidgetPlacement_Position(UserWidgetPlacement placement)
        {
            // Sends only geometry, z-index and modification stamps; BoardNo, TypeNo and WidgetData
            // are not passed.
            return mWidgetDac.UpdateUserWidgetPlacement_Position(placement.PlaceNo, placement.ModUserNo, placement.ModDate, placement.Left, placement.Top, placement.Width, placement.Height, placement.ZIndex);
        }

        //  위젯이 딸린 파일 있으면 함께 삭제
        public Boolean DeleteUserWidgetPlacement(Int32 placeNo)
        {
            // The folder for a placement is the repository path for "Main" plus UserWidgets and
            // the placement number, e.g. placeNo 42 gives UserWidgets/42 under that root.
            var mRepositoryHelper = new Repository.RepositoryHelper();
            var repositoryPath = mRepositoryHelper.GetRepositoryRealPath("Main");
            var path = System.IO.Path.Combine(repositoryPath, "UserWidgets", placeNo.ToString());

            try
            {
                // Recursive delete; any exception, including the folder not existing, is caught
                // and ignored so the row delete below still runs.
                System.IO.Directory.Delete(path, true);
            }

            catch(Exception)
            {

            }

            // The returned Boolean reflects only the row deletion, not the folder removal.
            return mWidgetDac.DeleteUserWidgetPlacement(placeNo);
        }

        public Boolean SetMain_InitialWidgetPlacements_DefaultSetting(Int32 boardNo)
        {
            // Forwards boardNo to the DAC and returns its result; no mapping happens here.
            return mWidgetDac.SetMain_InitialWidgetPlacements_DefaultSetting(boardNo);
        }

    }
}
