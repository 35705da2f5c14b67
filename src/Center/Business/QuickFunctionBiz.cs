/*
 * Reads, adds and removes a user's favorite functions through a data-access object. Reads turn
 * each row of the returned table into a QuickFunction column by column; inserts pass every field
 * of the object except FunctionNo; deletes take only a user number.
 */
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;

using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// 즐겨찾기 기능 시스템 Business-Logic Layer입니다.
    /// </summary>
    public sealed class QuickFunctionBiz : BaseBiz
    {
        /// <summary>
        /// 즐겨찾기 기능 리스트를 반환합니다.
        /// </summary>
        public List<QuickFunction> GetQuickFunctions(int userNo)
        {
            DataTable oDataTable = cQuickFunctionDac.GetQuickFunctions(userNo);

            List<QuickFunction> funcList = new List<QuickFunction>();
            foreach (DataRow row in oDataTable.Rows)
            {
                // Direct casts need every column present with the exact type and no nulls; a
                // DBNull value throws InvalidCastException and aborts the whole read.
                funcList.Add(new QuickFunction((int)row["FunctionNo"], (int)row["UserNo"], (int)row["ApplicationNo"], (string)row["FunctionId"], (string)row["IconUrl"],
                    (string)row["Name"], (string)row["Description"], (string)row["Url"], (bool)row["IsPopup"], (int)row["PopupWidth"], (int)row["PopupHeight"]));
            }
            
            // Returns a new list copied from the one just built.
            return new List<QuickFunction>(funcList);
        }

        /// <summary>
        /// 즐겨찾기 기능을 추가합니다.
        /// </summary>
        public int InsertQuickFunction(QuickFunction quickFunction)
        {
            return cQuickFunctionDac.InsertQuickFunction(
                quickFunction.UserNo, quickFunction.ApplicationNo, quickFunction.FunctionId, quickFunction.IconUrl, quickFunction.Name, quickFunction.Description, quickFunction.Url, quickFunction.IsPopup, quickFunction.PopupWidth, quickFunction.PopupHeight);
        }

        /// <summary>
        /// 즐겨찾기 기능을 삭제합니다.
        /// </summary>
        public bool DeleteQuickFunctions(int userNo)
        {
            return cQuickFunctionDac.DeleteQuickFunctions(userNo);
        }

        /// <summary>
        /// Although declared last, this initializer runs at construction, before any method can use
        /// it.
        /// </summary>
        private QuickFunctionDac cQuickFunctionDac = new QuickFunctionDac();
    }
}
