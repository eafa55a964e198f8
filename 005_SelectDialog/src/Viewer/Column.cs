namespace SelectDialog.Viewer
{
    /// <summary>
    /// One list column: Position is its index in the list while Visible (-1 otherwise), Type the
    /// ListViewItemComparer order (0 text, 1 number, 2 date), Compare the last sort direction.
    /// </summary>
    class Column
    {
        public string Name;
        public int Position;
        public bool Visible;
        public int Width;
        public int Type;
        public bool Compare;

        public Column(string name, int position, bool visible, int width, int type)
        {
            Name = name;
            Position = position;
            Visible = visible;
            Width = width;
            Type = type;
        }
    }
}
