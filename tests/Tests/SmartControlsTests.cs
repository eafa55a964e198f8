using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SmartControls;
using SmartControls.DataValue;
using SmartControls.Effect;
using SmartControls.Interfaces;
using Xunit;

namespace Tests
{
    public class SmartControlsTests
    {
        [Fact]
        public void CellGridGrowsShrinksAndPlacesCells()
        {
            var grid = new CellGrid();
            // Cells are laid out by rows of 4 columns: plain index 9 is 2 * 4 + 1, so column 1,
            // row 2.
            grid.setSize(4, 3);
            Assert.Equal(12, grid.Count);
            Assert.Equal(1, grid.CalcColIndexByPlainIndex(9));
            Assert.Equal(2, grid.CalcRowIndexByPlainIndex(9));

            CellItem a = new CellItem(), b = new CellItem(), c = new CellItem();
            grid.setCellItem(0, 0, a);
            // Add fills the first empty cell and returns its plain index.
            Assert.Equal(1, grid.Add(b));
            Assert.Same(b, grid[1, 0]);
            Assert.Equal(1, grid.FindCellItemIndx(b));
            Assert.Equal(-1, grid.FindCellItemIndx(c));
            Assert.False(grid.isEmptyCellItem(1, 0));
            Assert.True(grid.isEmptyCellItem(2, 0));
            var cells = new System.Collections.ArrayList();
            // Enumeration yields every cell, empty ones included.
            foreach (object cell in grid)
                cells.Add(cell);
            Assert.Equal(12, cells.Count);
            Assert.Same(b, cells[1]);

            grid.SwapCells(1, 0, 2, 2);
            Assert.Null(grid[1, 0]);
            Assert.Same(b, grid[2, 2]);
            // Cell (2, 2) has plain index 2 * 4 + 2 = 10.
            Assert.Equal(10, grid.FindCellItemIndx(b));

            // Shrinking drops the cells outside the new size; once the grid is full, Add returns
            // -1.
            grid.setSize(2, 1);
            Assert.Equal(2, grid.Count);
            Assert.Same(a, grid[0, 0]);
            Assert.Null(grid[2, 2]);
            Assert.Equal(1, grid.Add(c));
            Assert.Equal(-1, grid.Add(new CellItem()));

            // Growing keeps each item at its column and row, and new items fill the gaps after it.
            grid.setSize(3, 2);
            Assert.Same(c, grid[1, 0]);
            Assert.Equal(2, grid.Add(new CellItem()));
            Assert.Equal(3, grid.Add(new CellItem()));
        }

        [Fact]
        public void SlideAnimatorStopsInEachDirectionAndDisposesOnlyItsOwnImage()
        {
            foreach (AnimateOption option in Enum.GetValues(typeof(AnimateOption)))
            {
                Image owned = new Bitmap(40, 60), borrowed = new Bitmap(40, 60);
                var animator = new SlideAnimator();
                // The flag after each image says whether the animator disposes it when the
                // animation ends.
                animator.InintAnimation(owned, true, borrowed, false, option);
                int frames = 0;
                using (var target = new Bitmap(40, 60))
                using (var g = Graphics.FromImage(target))
                {
                    // The 100-frame cap keeps an animation that never stops from hanging the test.
                    while (!animator.IsStopped() && frames++ < 100)
                    {
                        animator.Draw(g);
                        animator.NextFrame();
                    }
                }
                Assert.True(animator.IsStopped(), option.ToString());
                Assert.InRange(frames, 2, 20);
                // A disposed Bitmap throws ArgumentException on Width; the borrowed one stays
                // usable.
                Assert.Throws<ArgumentException>(() => owned.Width);
                Assert.Equal(40, borrowed.Width);
            }
        }

        private static Image Page(Color color)
        {
            var page = new Bitmap(60, 80);
            using (var g = Graphics.FromImage(page))
                g.Clear(color);
            return page;
        }

        [Fact]
        public void CubeEffectsTurnToTheSecondImage()
        {
            foreach (IEffectFactory factory in new IEffectFactory[] { new PseudoCudeEffectFactory(), new CudeEffectFactory() })
            foreach (AnimateOption option in new[] { AnimateOption.SlideLeft, AnimateOption.SlideDown })
            {
                var control = new Panel { Size = new Size(60, 80) };
                IEffect effect = factory.Create(control);
                effect.Init(Page(Color.Blue), Page(Color.Red), option);
                int frames = 0;
                while (!effect.IsFinished() && frames++ < 100)
                    effect.NextFrame();
                Assert.True(effect.IsFinished(), factory + " " + option);
                Assert.InRange(frames, 2, 20);

                using (var shot = new Bitmap(60, 80))
                {
                    using (var g = Graphics.FromImage(shot))
                        ((IOverDrawer)effect).Draw(g);
                    // When the turn ends the centre pixel shows the second image.
                    Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(30, 40).ToArgb());
                }
            }
        }

        [Fact]
        public void ADisposedEffectNoLongerPaintsTheControl()
        {
            foreach (Func<Control, IEffect> create in new Func<Control, IEffect>[] { c => new SlideEffect(c), c => new NewSlideEffect(c), new PseudoCudeEffectFactory().Create })
            {
                var control = new Panel { Size = new Size(60, 80) };
                IEffect effect = create(control);
                effect.Init(Page(Color.Blue), Page(Color.Red), AnimateOption.SlideLeft);
                effect.Dispose();
                using (var shot = new Bitmap(60, 80))
                {
                    using (var g = Graphics.FromImage(shot))
                        typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 60, 80)) });
                    // After Dispose the effect no longer paints into the control's Paint, so the
                    // pixel stays transparent.
                    Assert.Equal(0, shot.GetPixel(30, 40).A);
                }
            }
        }

        [Fact]
        public void CubeEffectShowsBothFacesMidTurn()
        {
            var control = new Panel { Size = new Size(60, 80) };
            IEffect effect = new CudeEffectFactory().Create(control);
            effect.Init(Page(Color.Blue), Page(Color.Red), AnimateOption.SlideLeft);
            // Four frames leave the turn unfinished, so both faces are on screen.
            for (int i = 0; i < 4; i++)
                effect.NextFrame();
            Assert.False(effect.IsFinished());
            using (var shot = new Bitmap(60, 80))
            {
                using (var g = Graphics.FromImage(shot))
                    ((IOverDrawer)effect).Draw(g);
                Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(2, 40).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(57, 40).ToArgb());
                Assert.Equal(0, shot.GetPixel(57, 1).A); // the turning face is shrunk for depth
            }
        }
    }
}
