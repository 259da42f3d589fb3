/*
 * Parses WKT-style text into imported shapes, and writes points, rectangles and regions back as
 * text. ParseWTK builds a tree of tokens from parentheses and commas. FromString then branches on
 * the name of the first top-level group, and ParsePoint turns each leaf into a Point2D. The
 * serializers write every number with three decimals in invariant culture, so their output parses
 * back through the same path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
    static class ShapesFactory
    {
        /// <summary>
        /// Matches only the first two runs that look like numbers, so "1 2 3" gives (1, 2). The
        /// character class also accepts runs such as "1.2.3", which float parsing then rejects.
        /// </summary>
        static Regex pointPair = new Regex(@"\s*([-0-9\.]+)\s+([-0-9\.]+)\s*", RegexOptions.Compiled);

        /// <summary>
        /// A parse-tree node. Value tokens hold raw coordinate text. Group tokens hold the text
        /// that came before their '(' and their children.
        /// </summary>
        [DebuggerDisplay("{Value} ({Type})")]
        private class Token
        {
            internal enum TokenType
            {
                Value,
                Group,
                Root
            }

            public Token(string value, TokenType type)
            {
                Tokens = new List<Token>();
                Type = type;
                Value = value;
            }

            public string Value { get; set; }

            public TokenType Type { get; set; }

            public List<Token> Tokens { get; set; }

            public void AddToken(Token t)
            {
                Tokens.Add(t);
            }
        }

        private static string FtoS(float f)
        {
            // 1.23456f becomes "1.235". Invariant culture keeps '.' as the decimal separator, so
            // it never clashes with WKT's comma delimiter.
            return f.ToString("F3", CultureInfo.InvariantCulture);
        }

        internal static List<IImportedShape> FromString(string s, ShapeType? type)
        {
            try
            {
                List<IImportedShape> imported = new List<IImportedShape>();
                Token root = new Token("Root", Token.TokenType.Root);
                ParseWTK(s, root);
                // Empty input, or text with no '(', leaves root without children, so this index
                // throws and the catch below wraps the error.
                Token shapeToken = root.Tokens[0];
                // A MULTIPOLYGON's child groups are polygons, and each polygon's children are
                // rings of value tokens.
                if((shapeToken.Value == "MULTIPOLYGON"))
                {
                    foreach(Token tokenShape in shapeToken.Tokens)
                    {
                        IImportedShape shape = ParsePolygons(type, tokenShape);
                        imported.Add(shape);
                    }
                }
                if((shapeToken.Value == "MULTIPOINT"))
                {
                    foreach(Token tokenPoint in shapeToken.Tokens)
                    {
                        Point point = new Point(ParsePoint(tokenPoint));
                        imported.Add(point);
                    }
                }
                if((shapeToken.Value == "MULTILINESTRING"))
                {
                    foreach(Token tokenLine in shapeToken.Tokens)
                    {
                        Line line = new Line();
                        foreach(var tokenPoint in tokenLine.Tokens)
                        {
                            var pnt = ParsePoint(tokenPoint);
                            line.AddPoint(pnt);
                        }
                        imported.Add(line);
                    }
                }
                // Only the first ring of a POLYGON is used. "POLYGON()" has no child, so it gives
                // an empty list.
                if(shapeToken.Value == "POLYGON")
                {
                    var tokenShape = shapeToken.Tokens.FirstOrDefault();
                    if(tokenShape == null)
                    {
                        return imported;
                    }
                    Polygon polygon = ParseSinglePolygon(type, tokenShape);
                    imported.Add(polygon);
                }
                if(shapeToken.Value == "POINT")
                {
                    var tokenShape = shapeToken.Tokens.FirstOrDefault();
                    if(tokenShape == null)
                    {
                        return imported;
                    }
                    Point point = new Point(ParsePoint(tokenShape));
                    imported.Add(point);
                }
                if(shapeToken.Value == "LINESTRING")
                {
                    if(shapeToken.Tokens.Count != 2)
                    {
                        return imported;
                    }
                    Line line = new Line();
                    foreach(var tokenPoint in shapeToken.Tokens)
                    {
                        var pnt = ParsePoint(tokenPoint);
                        line.AddPoint(pnt);
                    }
                    imported.Add(line);
                }

                return imported;
            }
            catch(Exception e)
            {
                // Bad numbers, unbalanced parentheses and missing tokens all end here as a plain
                // Exception with this prefix added to the original message.
                throw new Exception("Error during parsing WTK data. " + e.Message);
            }
        }

        private static IImportedShape ParsePolygons(ShapeType? type, Token shape)
        {
            // One ring becomes a single polygon of the requested subclass. More rings, or type
            // MultiPolygon, give a MultiPolygon of plain Polygons, so a requested Box or Rectangle
            // does not apply there.
            if(shape.Tokens.Count == 1 && type != ShapeType.MultiPolygon)
            {
                Polygon polygon = CreatePolygonShape(type);

                foreach(var point in shape.Tokens[0].Tokens.Select(ParsePoint))
                {
                    polygon.AddPoint(point);
                }
                return polygon;
            }
            else
            {
                MultiPolygon polygon = new MultiPolygon();
                foreach(var outline in shape.Tokens)
                {
                    Polygon p = new Polygon();
                    foreach(var point in outline.Tokens)
                    {
                        var pointObj = ParsePoint(point);
                        p.AddPoint(pointObj);
                    }
                    polygon.AddPolygon(p);
                }

                return polygon;
            }
        }

        private static Polygon CreatePolygonShape(ShapeType? type)
        {
            // Box and Rectangle get their matching subclasses; any other value, including null,
            // gives a plain Polygon.
            switch(type)
            {
                case ShapeType.Box:
                    return new Box();
                case ShapeType.Rectangle:
                    return new Rectangle();
                default:
                    return new Polygon();
            }
        }

        private static Polygon ParseSinglePolygon(ShapeType? type, Token tokenShape)
        {
            Polygon polygon = CreatePolygonShape(type);

            foreach(var point in tokenShape.Tokens.Select(ParsePoint))
            {
                polygon.AddPoint(point);
            }
            return polygon;
        }


        private static Point2D ParsePoint(Token point)
        {
            // The regex allows leading whitespace, so values such as " 2 0" that come after ", "
            // still parse.
            var match = pointPair.Match(point.Value);
            if(!match.Success)
            {
                throw new Exception("Unable to parse polygon points");
            }
            var sx = match.Groups[1].Value;
            var sy = match.Groups[2].Value;
            if(!float.TryParse(sx, NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
            {
                throw new Exception("Unable to parse polygon X value.");
            }
            if(!float.TryParse(sy, NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                throw new Exception("Unable to parse polygon Y value.");
            }
            return new Point2D(x, y);
        }

        /// <summary>
        /// For "POLYGON((0 0,1 0))", the first '(' opens group "POLYGON" under root, and the second
        /// opens an unnamed ring. The comma and ')' add "0 0" and "1 0" as values, and the two ')'
        /// return to root.
        /// </summary>
        private static void ParseWTK(string s, Token root)
        {
            Stack<Token> stack = new Stack<Token>();
            var sb = new StringBuilder();
            Token currentToken = root;
            void maybeAddDataFromTheTop()
            {
                // Skipping empty text stops a ')' that follows another ')' from adding a blank
                // value.
                if(sb.Length > 0)
                {
                    var t = new Token(sb.ToString(), Token.TokenType.Value);
                    sb.Clear();
                    currentToken.AddToken(t);
                }
            }
            for(int i = 0; i < s.Length; ++i)
            {
                var c = s[i];
                if(c == '(')
                {
                    // The group name is the raw text before '(', spaces included, so "POLYGON (("
                    // yields "POLYGON ", which FromString does not match.
                    var t = new Token(sb.ToString(), Token.TokenType.Group);
                    sb.Clear();
                    stack.Push(currentToken);
                    currentToken.AddToken(t);
                    currentToken = t;
                }
                else
                if(c == ')')
                {
                    maybeAddDataFromTheTop();
                    // A ')' with no matching '(' pops an empty stack, which throws
                    // InvalidOperationException.
                    currentToken = stack.Pop();
                }
                else
                if(c == ',')
                {
                    maybeAddDataFromTheTop();
                }
                else
                {
                    sb.Append(c);
                }
            }
            // Catches any '(' that was never closed. Text after the last ')' stays in sb and is
            // dropped.
            if(stack.Count != 0)
            {
                throw new InvalidOperationException("Invalid data to parse.");
            }
        }

        public static string SerializeToString(Location point)
        {
            // For a location at (1, 2.5) this gives "POINT(1.000 2.500)".
            return $"POINT({FtoS(point.X)} {FtoS(point.Y)})";
        }

        public static string SerializeToString(Rectangle2D rectangle)
        {
            BravaRexKit.AVL.RectangleCorners(rectangle, out Point2D p1, out Point2D p2, out Point2D p3, out Point2D p4);
            // The first corner is repeated to close the ring, giving five coordinate pairs.
            string[] arguments = new List<Point2D> { p1, p2, p3, p4, p1 }.Select(p => FtoS(p.X) + " " + FtoS(p.Y)).ToArray();
            return $"POLYGON(({string.Join(", ", arguments)}))";
        }

        static string PathToWKT(Path path)
        {
            var elements = path.ToArray().Select(p => FtoS(p.X) + " " + FtoS(p.Y)).ToList();
            // Closes the ring by repeating the first coordinate.
            elements.Add(elements.First());
            // Pads to at least four entries, so a two-point path a,b becomes a,b,a,a. An empty
            // path makes First throw.
            while(elements.Count < 4)
            {
                elements.Add(elements.First());
            }
            return $"({string.Join(",", elements)})";
        }

        /// <summary>
        /// Splits into 4-connected blobs, then emits each blob's outer contour followed by its hole
        /// contours; a blob inside another blob's hole gets rings of its own. All rings go into a
        /// single polygon, and reading that back yields a MultiPolygon whose symmetric difference
        /// restores the holes and the blobs inside them. An empty region gives "MULTIPOLYGON(())".
        /// </summary>
        public static string SerializeToString(Region inputRegion)
        {
            using(Region regionWithoutHoles = new Region())
            using(SafeList<Region> holes = new SafeList<Region>())
            using(SafeList<Path> outerContourPath = new SafeList<Path>())
            using(SafeList<Path> innerContourPath = new SafeList<Path>())
            using(SafeList<Region> objectsRegionList = new SafeList<Region>())
            {
                // With four-way connectivity, pixels that touch only at a corner fall into
                // separate blobs, and each blob gets its own outer ring.
                BravaRexKit.AVL.SplitRegionIntoBlobs(inputRegion, RegionConnectivity.FourDirections, 0, false, objectsRegionList);
                List<string> polygonList = new List<string>();
                StringBuilder result = new StringBuilder();
                // Every ring from every blob goes inside this single polygon group.
                result.Append("MULTIPOLYGON((");

                foreach(var objectRegion in objectsRegionList)
                {
                    // The outer contour is taken from the blob with its holes filled.
                    BravaRexKit.AVL.FillRegionHoles(objectRegion, RegionConnectivity.FourDirections, 0, regionWithoutHoles);
                    // Each hole of the current blob comes back as its own region and adds one
                    // inner ring.
                    BravaRexKit.AVL.RegionHoles(objectRegion, RegionConnectivity.FourDirections, 0, holes);
                    BravaRexKit.AVL.RegionContours(regionWithoutHoles, RegionContourMode.PixelEdges, RegionConnectivity.FourDirections, outerContourPath);
                    // Only the first contour is used; the filled blob is a single four-connected
                    // piece.
                    string outerPathWTK = PathToWKT(outerContourPath[0]);
                    polygonList.Add(outerPathWTK);
                    foreach(var holeRegion in holes)
                    {
                        BravaRexKit.AVL.RegionContours(holeRegion, RegionContourMode.PixelEdges, RegionConnectivity.FourDirections, innerContourPath);
                        string innerPathWTK = PathToWKT(innerContourPath[0]);
                        polygonList.Add(innerPathWTK);
                    }
                }
                // With one blob and one hole this gives "MULTIPOLYGON(((outer ring), (hole
                // ring)))".
                result.Append(string.Join(", ", polygonList));
                result.Append("))");
                return result.ToString();
            }
        }

    }
}
