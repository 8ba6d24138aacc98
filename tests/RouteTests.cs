/*
 * Runs the route planner's Generate end to end on the stub drawing and checks the block references
 * it leaves in model space. Each test adds entities whose hex handles make up the console line
 * that the selection prompt reads. Generate feeds that input in and returns every model-space
 * BlockReference in the order it was appended. AssertPlaced compares them within 1e-6, and Block
 * and PartLayers inspect the symbol definition. Settings sets every field, so no saved value
 * decides a test's numbers.
 */
using System;
using System.IO;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Xunit;

namespace Route_Planner.Tests
{
    /// <summary>
    /// Each test starts from a new drawing in millimetres and answers the prompts through the console.
    /// The tests share the working drawing, the console and the saved settings, so they sit in one class
    /// and run one at a time.
    /// </summary>
    public class RouteTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh drawing as the
        /// working database before its body runs.
        /// </summary>
        private readonly Database db = HostApplicationServices.WorkingDatabase = new Database();

        private static T Open<T>(ObjectId id) where T : DBObject
        {
            using (Transaction trans = id.Database.TransactionManager.StartTransaction())
                return (T)trans.GetObject(id, OpenMode.ForRead);
        }

        private BlockTableRecord Block(string name)
        {
            return Open<BlockTableRecord>(Open<BlockTable>(db.BlockTableId)[name]);
        }

        private string Add(Entity entity)
        {
            // The handle comes back as hex text, the form the selection prompt matches.
            return Block(BlockTableRecord.ModelSpace).AppendEntity(entity).Handle.ToString();
        }

        private string AddPolyline(string layer, double elevation, params double[] xy)
        {
            Polyline poly = new Polyline { Layer = layer, Elevation = elevation };
            // xy holds x,y pairs; integer division drops an odd trailing value.
            for (int i = 0; i < xy.Length / 2; i++)
                poly.AddVertexAt(i, new Point2d(xy[2 * i], xy[2 * i + 1]), 0, 0, 0);
            return Add(poly);
        }

        private static planner_view_model Settings(bool directional, string unit, double factor)
        {
            return new planner_view_model { Max_Dist = 2000, Min_Dist = 800, Factor = factor, Unit = unit, Is_Directional = directional };
        }

        /// <summary>Generate, as the window's button calls it, with the prompts answered by input.</summary>
        private BlockReference[] Generate(planner_view_model vm, string input)
        {
            // Each of the stub's prompts reads one line from input, and running out of lines
            // counts as a cancel.
            Console.SetIn(new StringReader(input));
            vm.Generate();
            return Block(BlockTableRecord.ModelSpace).Select(id => Open<Entity>(id)).OfType<BlockReference>().ToArray();
        }

        private static void AssertPlaced(BlockReference br, double x, double y, double z, double rotation, double scale)
        {
            Assert.Equal(new[] { x, y, z, rotation, scale, scale, scale },
                new[] { br.Position.X, br.Position.Y, br.Position.Z, br.Rotation, br.ScaleFactors.X, br.ScaleFactors.Y, br.ScaleFactors.Z },
                new Precision());
        }

        private class Precision : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-6; }
            /// <summary>
            /// Every value hashes alike, so only Equals and its 1e-6 tolerance decide; a real hash
            /// could split values that count as equal.
            /// </summary>
            public int GetHashCode(double a) { return 0; }
        }

        private string[] PartLayers(string name)
        {
            return Block(name).Select(id => Open<Entity>(id).Layer).OrderBy(l => l).ToArray();
        }

        [Fact]
        public void Undirectional_places_spheres_by_the_route_rules_on_the_polyline_layer()
        {
            // Segments of 500 (under the minimum), 1500 (within the maximum), 6000 and 5000 (each split in three).
            string poly = AddPolyline("Pipes", 100, 0, 0, 500, 0, 500, 1500, 6500, 1500, 6500, 6500);
            string circle = Add(new Circle(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), 300));

            // The circle's handle is given too, yet no symbol is expected for it.
            BlockReference[] refs = Generate(Settings(false, "mm", 2), poly + " " + circle + "\n");

            Assert.Equal(5, refs.Length);
            // The 1500 segment runs up +Y from (500,0), so its one symbol sits at the midpoint
            // (500,750), turned pi/2, with elevation 100 as Z and scale 2 from the factor.
            AssertPlaced(refs[0], 500, 750, 100, Math.PI / 2, 2);
            // The 6000 segment from (500,1500) to (6500,1500), split in three, gives the inner
            // points 2500 and 4500; the 5000 segment above gives 1500 plus 5000/3 and 10000/3.
            AssertPlaced(refs[1], 2500, 1500, 100, 0, 2);
            AssertPlaced(refs[2], 4500, 1500, 100, 0, 2);
            AssertPlaced(refs[3], 6500, 1500 + 5000.0 / 3, 100, Math.PI / 2, 2);
            AssertPlaced(refs[4], 6500, 1500 + 10000.0 / 3, 100, Math.PI / 2, 2);
            Assert.All(refs, br => Assert.Equal(("Undirectional-Route-Symbol", "Pipes"), (br.Name, br.Layer)));
            Assert.Equal(new[] { "Route_Undirectional_2D", "Route_Undirectional_2D", "Route_Undirectional_2D", "Route_Undirectional_3D" },
                PartLayers("Undirectional-Route-Symbol"));
            // Colour index 0 is ByBlock, so the parts take the reference's colour.
            Assert.All(Block("Undirectional-Route-Symbol"), id => Assert.Equal(0, Open<Entity>(id).Color.ColorIndex));
            LayerTable layers = Open<LayerTable>(db.LayerTableId);
            Assert.True(layers.Has("Route_Undirectional_2D") && layers.Has("Route_Undirectional_3D"));
        }

        /// <summary>
        /// An empty line takes the default keyword, and no line at all cancels the keyword prompt;
        /// both leave the arrow at 0, while Yes turns it to pi about its own position (750,0).
        /// </summary>
        [Theory]
        [InlineData("Yes\n", Math.PI)]
        [InlineData("\n", 0)]
        [InlineData("", 0)]
        public void Directional_arrows_turn_in_place_only_when_reversal_is_answered_yes(string answer, double rotation)
        {
            string poly = AddPolyline("0", 0, 0, 0, 1500, 0);

            BlockReference[] refs = Generate(Settings(true, "mm", 1), poly + "\n" + answer);

            AssertPlaced(Assert.Single(refs), 750, 0, 0, rotation, 1);
            Assert.Equal("Directional-Route-Symbol", refs[0].Name);
            Assert.Equal(new[] { "Route_Directional_2D", "Route_Directional_2D", "Route_Directional_3D", "Route_Directional_3D" },
                PartLayers("Directional-Route-Symbol"));
        }

        [Fact]
        public void Cancelled_selection_draws_nothing_and_makes_no_block()
        {
            AddPolyline("0", 0, 0, 0, 1500, 0);

            // An empty line selects nothing, which the stub returns as a cancelled selection.
            Assert.Empty(Generate(Settings(false, "mm", 1), "\n"));
            Assert.False(Open<BlockTable>(db.BlockTableId).Has("Undirectional-Route-Symbol"));
        }

        [Fact]
        public void Inch_symbols_scale_to_a_millimetre_drawing_and_their_definition_is_reused()
        {
            string first = AddPolyline("0", 0, 0, 0, 1500, 0);
            Generate(Settings(false, "inch", 2), first + "\n");

            string second = AddPolyline("0", 0, 0, 100, 1500, 100);
            BlockReference[] refs = Generate(Settings(false, "mm", 2), second + "\n");

            // The factor 2 times 25.4, from inches to this millimetre drawing, gives 50.8; the
            // second run is set to mm yet still gets 50.8, because the definition made first keeps
            // Inches.
            Assert.Equal(UnitsValue.Inches, Block("Undirectional-Route-Symbol").Units);
            AssertPlaced(refs[0], 750, 0, 0, 0, 50.8);
            AssertPlaced(refs[1], 750, 100, 0, 0, 50.8);
        }

        [Fact]
        public void Settings_set_on_one_view_model_are_what_the_next_one_shows()
        {
            // Only the setters run on this instance; the next view model is expected to load what
            // they saved.
            new planner_view_model { Max_Dist = 1234, Min_Dist = 321, Factor = 3, Unit = "inch", Is_Directional = true };

            planner_view_model next = new planner_view_model();

            Assert.Equal((1234.0, 321.0, 3.0, "inch", true, false),
                (next.Max_Dist, next.Min_Dist, next.Factor, next.Unit, next.Is_Directional, next.Is_Not_Directional));
        }
    }
}
