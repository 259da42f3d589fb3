using System.Collections.Generic;
using TallaRo.Data.Dialogs;
using TallaRo.Data.InlineEditors;
using WelreVio.Data;
using TallaRo.GridSearch;
using Xunit;

namespace Program.Tests
{
    public class DialogsTests
    {
        // Grid search: per-property constraints, checked all together, messages under the mapped name.
        public class GridParameters
        {
            [InRange(1, 64), IsDividable(8)]
            public int BatchSize { get; set; }
        }

        [Theory]
        [InlineData(16, true, 0)]
        [InlineData(64, true, 0)]
        [InlineData(0, false, 1)]
        [InlineData(12, false, 1)]
        [InlineData(70, false, 2)]
        public void GridParameterConstraints(int value, bool valid, int errorCount)
        {
            var names = new Dictionary<string, FieldDescription> { ["BatchSize"] = new FieldDescription { Name = "Batch size" } };
            Assert.Equal(valid, BaseParameter.IsPropertyValid(typeof(GridParameters), "BatchSize", names, value, out var errors));
            Assert.Equal(errorCount, errors.Count);
            Assert.All(errors, e => Assert.StartsWith("Batch size: ", e));
        }

        [Fact]
        public void GridParameterUnknownPropertyIsInvalidWithoutErrors()
        {
            Assert.False(BaseParameter.IsPropertyValid(typeof(GridParameters), "Missing", null, 1, out var errors));
            Assert.Empty(errors);
        }
    
        // Inline list selector: element 0 is the current value, the rest are the choices; editing
        // writes the value back into element 0 of the same list.
        [Fact]
        public void ListSelectorEditsElementZeroInPlace()
        {
            var list = new Garmetra.List("String");
            foreach (var text in new[] { "b", "a", "b", "c" })
                list.Add(new Garmetra.String(text));
            using (var selector = new PluginListSelector())
            {
                selector.SetData(list);
                Assert.Equal("b", selector.Text);
                Assert.Equal(new object[] { "a", "b", "c" }, new List<object>(System.Linq.Enumerable.Cast<object>(selector.Items)));

                selector.Text = "c";
                var result = selector.GetData().asList();
                Assert.Same(list, result);
                Assert.Equal(4, result.Count);
                Assert.Equal("c", result[0].asString().Value);
            }
        }
    
        // Dialogs and inline editors are found by the data type of a port, from the studio's own
        // assembly.
        [Theory]
        [InlineData("Font", typeof(PluginDialogFont), null)]
        [InlineData("UiColor", typeof(PluginDialogUiColor), null)]
        [InlineData("VideoEncoderName", null, typeof(PluginVideoEncoderSelector))]
        public void EditorsAreReachableByDataType(string typeName, System.Type dialog, System.Type inline)
        {
            var manager = DataHandlerManager.Instance;
            manager.TryLoadEditorsFromAssembly(typeof(PluginDialogFont).Assembly);
            Assert.Equal(dialog, manager.GetDialogEditor(typeName)?.GetType());
            Assert.Equal(inline, manager.GetInlineEditor(typeName)?.GetType());
        }
            // Model settings file: a saved range loads back; a legacy PyramidHeight sets the max level.
        [Fact]
        public void ModelParametersSaveAndLoad()
        {
            var saved = new ParametersManager(ModelType.PatModel2D);
            var loaded = new ParametersManager(ModelType.GrayModel);
            loaded.Deserialize(saved.Serialize());
            Assert.Equal(-180, loaded.CurrentParameters.MinAngle);
            Assert.Equal(180, loaded.CurrentParameters.MaxAngle);
            Assert.True(loaded.CurrentParameters.ShowEdges);

            loaded.Deserialize(System.Text.Encoding.UTF8.GetBytes("<ModelParameters><PyramidHeight>4</PyramidHeight></ModelParameters>"));
            Assert.Equal(4, loaded.CurrentParameters.MaxPyramidLevel);
            Assert.Equal(1, loaded.CurrentParameters.EdgeCompleteness);
        }
}
}
