/*
 * Maps dashboard rows from DashBoardDac into DashBoard objects and keeps each user's dashboard
 * display order in SettingBiz in step with inserts and deletes. InsertDashBoard appends the new
 * board number to that order, and DeleteDashBoard removes the number before deleting the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelmeVex.Platform.Main.DataModel;
using WelmeVex.Platform.Main.DataAccess;

namespace WelmeVex.Platform.Main.Business
{
    public class DashBoardBiz
    {
        private DashBoardDac mDashBoardDac = new DashBoardDac();

        public List<DashBoard> GetDashBoards(int userNo)
        {
            var dtDashBoards = mDashBoardDac.GetDashBoards(userNo);
            var lDashBoards = new List<DashBoard>();

            // Each column is cast directly, so a DBNull in BoardNo, ModUserNo, ModDate or Name
            // throws InvalidCastException.
            foreach (var r in dtDashBoards.Rows.Cast<System.Data.DataRow>())
            {
                lDashBoards.Add(new DashBoard
                {
                    BoardNo = (int)r["BoardNo"],
                    ModUserNo = (int)r["ModUserNo"],
                    ModDate = (DateTime)r["ModDate"],
                    Name = (string)r["Name"]
                });
            }

            return new List<DashBoard>(lDashBoards);
        }

        public DashBoard GetDashBoard(int boardNo)
        {
            var dr = mDashBoardDac.GetDashBoard(boardNo);

            // A missing row gives null rather than an empty DashBoard.
            if (dr == null)
                return null;

            return new DashBoard
            {
                BoardNo = (int)dr["BoardNo"],
                ModUserNo = (int)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                Name = (string)dr["Name"]
            };
        }

        public int InsertDashBoard(DashBoard board)
        {
            int insertedNo = mDashBoardDac.InsertDashBoard(board.ModUserNo, board.ModDate, board.Name);

            // An inserted number of 0 is taken as failure and leaves the display order alone;
            // otherwise it is appended, e.g. order [3, 7] and new board 9 give [3, 7, 9].
            if (insertedNo != 0)
            {
                var setBiz = new SettingBiz();
                var setting = setBiz.GetUserSetting(board.ModUserNo);
                var lorder = setting.DashBoardDisplayOrder.ToList();
                lorder.Add(insertedNo);
                setBiz.UpdateUserSetting_DashBoardDisplayOrder(board.ModUserNo, lorder);
            }

            return insertedNo;
        }

        public bool UpdateDashBoard(DashBoard board)
        {
            return mDashBoardDac.UpdateDashBoard(board.BoardNo, board.ModUserNo, board.ModDate, board.Name);
        }

        public bool DeleteDashBoard(int userNo, int boardNo)
        {
            var setBiz = new SettingBiz();
            // Reading the setting may itself create the user's setting row, as GetUserSetting does
            // on first read.
            var setting = setBiz.GetUserSetting(userNo);
            var lorder = setting.DashBoardDisplayOrder.ToList();
            // Remove drops only the first match and does nothing if boardNo is absent; the order
            // is saved before the row delete runs, whatever that delete returns.
            lorder.Remove(boardNo);
            setBiz.UpdateUserSetting_DashBoardDisplayOrder(userNo, lorder);

            return mDashBoardDac.DeleteDashBoard(boardNo);
        }
    }
}
