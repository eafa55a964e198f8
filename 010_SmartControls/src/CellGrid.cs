/*
 * Keeps a fixed-size grid of CellItem references as a list of row lists, where a null entry marks
 * an empty place. Sizes change through ColumCount, RowCount or setSize, which trim or pad every
 * row so that all rows have the same length. A cell is reached either by column and row or by a
 * plain index that runs row by row. The plain index is split using the current ColumCount, so it
 * needs a column count above zero. The IList members work on these plain indexes: Add fills the
 * first empty place, and Clear empties each place without changing the size.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SmartControls.DataValue;

namespace SmartControls
{
    public class CellGrid: IList
    {
        #region CreatableContainer
        protected delegate Object CreateHandler();
        protected delegate void SimpleHandler();


        /// <summary>
        /// The outer list holds the rows, and each inner list holds one row's cells by column; null
        /// means an empty place.
        /// </summary>
        protected List<List<CellItem>> container;
        /// <summary>
        /// Column count shared by every row; new rows read it when they are created, and only the
        /// ColumCount setter assigns it.
        /// </summary>
        protected int _columCount;


        public CellGrid()
            : base()
        {
            container = new List<List<CellItem>>();
        }
        #endregion

       

        public int ColumCount
        {
            get
            {
                return _columCount;
            }

            set
            {
                // An equal value returns early and leaves the rows alone; otherwise every existing
                // row is padded with nulls or trimmed to the new width before the value is stored.
                if (ColumCount == value)
                {
                    return;
                }
                alignContanerColumCountTo(value);
                _columCount = value;
            }
        }

        public int RowCount
        {
            get
            {
                return container.Count;
            }

            set
            {
                // RowCount is simply the outer list's length, so no separate field is kept; added
                // rows are padded to ColumCount, and removed rows come off the end.
                if (RowCount == value)
                {
                    return;
                }
                alignContanerRowCountTo(value);
            }
        }

        public int TotalCount
        {
            get
            {
                // With 3 columns and 4 rows this is 12, the upper bound for the plain indexes used
                // by the IList members.
                return ColumCount * RowCount;
            }
        }

        /// <summary>
        /// A positive diffCount means there are too many rows, which are removed from the end; a
        /// negative one counts the rows to add. For example, 2 rows and a value of 5 give -3, so
        /// the loop below runs three times.
        /// </summary>
        private void alignContanerRowCountTo(int value)
        {
            int diffCount = container.Count - value;
            if (diffCount > 0)
            {
                container.RemoveRange(container.Count - diffCount, diffCount);
            }
            else
            {
                if (diffCount < 0)
                {
                    // The post-increment test counts diffCount up to zero, so the body runs once
                    // for each missing row.
                    while (diffCount++ != 0)
                    {
                        List<CellItem> item = new List<CellItem>();
                        alignContanerColCountTo(item, ColumCount);
                        container.Add(item);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Same trim-or-pad rule for a single row: extra cells are dropped from the end, and
        /// missing ones are appended as null, which means empty.
        /// </summary>
        private void alignContanerColCountTo(List<CellItem> item, int value)
        {
            int diffCount = item.Count - value;
            if (diffCount > 0)
            {
                item.RemoveRange(item.Count - diffCount, diffCount);
            }
            else
            {
                if (diffCount < 0)
                {
                    while (diffCount++ != 0)
                    {
                        item.Add(null);
                    }
                    
                }
            }
        }

        protected List<CellItem> CreateList()
        {
            return new List<CellItem>();
        }
        /// <summary>
        /// Applies the new width to each existing row; rows created later take ColumCount instead.
        /// </summary>
        private void alignContanerColumCountTo(int value)
        {
            foreach (List<CellItem> itemRow in container)
            {
                alignContanerColCountTo(itemRow, value);
            }
        }
        public CellItem getCellItem(int indxCol, int indxRow)
        {
            // Only the upper bounds are checked: a column or row past the grid gives null, the
            // same result as an empty place, so callers cannot tell the two apart here.
            if (RowCount <= indxRow || ColumCount <= indxCol)
            {
                return null;
            }
            return container[indxRow][indxCol];
        }
        /// <summary>
        /// Splits a plain index into column and row; for example, with 3 columns, index 7 is row 2,
        /// column 1.
        /// </summary>
        public CellItem getCellItem( int indx)
        {
            int indxCol = CalcColIndexByPlainIndex(indx);
            int indxRow = CalcRowIndexByPlainIndex(indx);
            return getCellItem(indxCol, indxRow);
        }


        /// <summary>
        /// There is no bounds check, so coordinates outside the grid throw
        /// ArgumentOutOfRangeException from the List indexer instead of being ignored.
        /// </summary>
        public void setCellItem(int indxCol, int indxRow, CellItem item)
        {
            container[indxRow][indxCol] = item;
        }

        /// <summary>
        /// Does the same row and column split as CalcRowIndexByPlainIndex and
        /// CalcColIndexByPlainIndex, written inline.
        /// </summary>
        internal void setCellItem(int indx, CellItem value)
        {
            
            int indxRow = indx / ColumCount;
            int indxCol = indx - indxRow * ColumCount;
            setCellItem(indxCol, indxRow, value);

        }


        public CellItem GetCellByIndxs(int indx)
        {
            int indxRow = CalcRowIndexByPlainIndex(indx);
            int indxCol = CalcColIndexByPlainIndex(indx);
            return getCellItem(indxCol, indxRow);

        }


        /// <summary>
        /// The column is what remains after the whole rows: index minus row times ColumCount, which
        /// is the same as index % ColumCount for non-negative indexes.
        /// </summary>
        public int CalcColIndexByPlainIndex(int indx)
        {
            int indxCol = indx - CalcRowIndexByPlainIndex(indx) * ColumCount;
            return indxCol;
        }

        /// <summary>
        /// Integer division by ColumCount; a column count of zero throws DivideByZeroException.
        /// </summary>
        public int CalcRowIndexByPlainIndex(int indx)
        {
            int indxRow = indx / ColumCount;
            return indxRow;
        }

        /// <summary>
        /// True both for an empty place and for coordinates past the grid, because getCellItem
        /// returns null in either case.
        /// </summary>
        public bool isEmptyCellItem(int indxCol, int indxRow)
        {

            return getCellItem(indxCol, indxRow) == null;

        }

        ///<summary>
        /// Определяет есть ли ячейка в позиции, 
        /// заданной координатами в данном контэйнере
        ///</summary>
        ///<return>Ячейка в контэйнере по определенному положению, 
        ///если ее нет возвращает значение null</return>
        public CellItem Cells(int indxCol, int indxRow)
        {
            CellItem result = getCellItem(indxCol, indxRow);
            return result;
        }

        public CellItem this[int indxCol, int indxRow]
        {
            get
            {
                return Cells(indxCol, indxRow);
            }
        }

        /// <summary>
        /// Plain-index access used by the IList members. The setter converts with as, so any value
        /// that is not a CellItem is stored as null and empties the place.
        /// </summary>
        public Object this[int index]
        {
            get
            {
                return GetCellByIndxs(index);
            }

            set
            {
                setCellItem(index, (value as CellItem));
            }
        }


        /// <summary>
        /// Compares references and keeps scanning after a match, so with duplicates it returns the
        /// last index; it returns -1 when the item is absent.
        /// </summary>
        public int FindCellItemIndx(CellItem item)
        {
            int indx = -1;
            for (int i = 0; i < TotalCount; i++)
            {
                if (this[i] == item)
                {
                    indx = i;
                }
            }
            return indx;
        }





        /// <summary>
        /// Columns are set first, but either order leaves every row with colCount cells, because
        /// new rows take the current ColumCount and the column setter resizes all rows.
        /// </summary>
        public void setSize(int colCount, int rowCount)
        {
            ColumCount = colCount;
            RowCount = rowCount;
        }

        /// <summary>
        /// Замещает пустую точку в контэйнере переданой ячейкой
        /// </summary>
        /// <param name="value">Ячейка для добавления</param>
        /// <returns>Индекс позиции ячейки или -1 в случае если в контэйнере нет свободного места</returns>
        public int Add(Object value)
        {
            // Scans plain indexes in row order and takes the first null place. The cast throws
            // InvalidCastException for a non-null value that is not a CellItem. The grid never
            // grows, so a full grid returns -1.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] == null)
                {
                    this[i] = (CellItem)value;
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// очищение всех ячеек контэйнера
        /// </summary>

        public void Clear()
        {
            // Empties each place but keeps the size, so Count is unchanged afterwards.
            for (int i = 0; i < Count; i++)
            {
                this[i] = null;
            }
        }

        /// <summary>
        /// проверяет существует ли в контэйнере данная ячейка
        /// </summary>
        /// <param name="value">ячейка для проверки</param>
        /// <returns>true если ячейка есть в контэйнере, иначе false</returns>
        public bool Contains(Object value)
        {
            // Uses == on Object, so it matches by reference rather than by Equals; a null value is
            // found whenever any place is empty.
            for (int i = 0; i < Count; i++)
            {
                if (value == this[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Проверяет индекс данной ячейки
        /// </summary>
        /// <param name="value">ячейка, индекс которой необходимо проверить</param>
        /// <returns>индекс ячейки или -1 если данной ячейки нет в контэйнере</returns>

        public int IndexOf(Object value)
        {
            // Uses the same reference comparison as Contains but returns the first match, whereas
            // FindCellItemIndx returns the last one.
            for (int i = 0; i < Count; i++)
            {
                if (value == this[i])
                {
                    return i;
                }
            }
            return -1;
        }

        public void Insert(int index, Object value)
        {
            
        }

        /// <summary>
        /// Add only fills existing empty places and never changes the grid size.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public void Remove(Object value)
        {
        }

        public void RemoveAt(int index)
        {
        }

        /// <summary>
        /// Every place in plain-index order, null for an empty one.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // Copies the places into an ArrayList first, so the enumerator is a snapshot that
            // later changes to the grid do not affect.
            ArrayList cells = new ArrayList();
            for (int i = 0; i < Count; i++)
            {
                cells.Add(this[i]);
            }
            return cells.GetEnumerator();
        }

        public void CopyTo(Array array, int index)
        {
        }

        /// <summary>
        /// Equals TotalCount; the loops in Add, Clear, Contains, IndexOf and GetEnumerator all run
        /// up to it.
        /// </summary>
        public int Count
        {
            get 
            {
                return TotalCount;
            }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int System.Collections.ICollection.Count
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Forwards to the public GetEnumerator, so both return the same kind of snapshot.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Each cell is given as column and then row. The destination cell is saved before it is
        /// overwritten so that the two cells trade places; coordinates outside the grid throw from
        /// setCellItem.
        /// </summary>
        public void SwapCells(int dstX, int dstY, int scrX, int scrY)
        {
            CellItem tmp = this[dstX, dstY];
            setCellItem(dstX, dstY, this[scrX, scrY]);
            setCellItem(scrX, scrY, tmp);
        }
    }
}
