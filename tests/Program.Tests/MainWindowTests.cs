using System.Linq;
using TallaRo.Controls;
using Xunit;

namespace Program.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void ResultsColumnsLayoutRestoresOrderVisibilityAndWidthThroughXml()
        {
            var columns = new GridColumnCollection();
            foreach (string name in new[] { "A", "B", "C" })
                columns.Add(new GridTextColumn { Name = name, Width = 50, Visible = true });
            columns[2].Width = 80;
            columns[0].Visible = false;
            string xml = new GridColumnCollection { columns[2], columns[0] }.SaveLayout().ToXml();

            columns[2].Width = 10;
            columns[0].Visible = true;
            columns.LoadLayout(GridColumnsLayout.FromXml(xml));

            Assert.Equal(new[] { "C", "A", "B" }, columns.Select(c => c.Name));
            Assert.Equal(80, columns[0].Width);
            Assert.False(columns[1].Visible);
            Assert.True(columns[2].Visible);
        }
    }
}
