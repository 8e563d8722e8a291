// Stand-in for devDept Eyeshot (a commercial CAD component that is not to be had here).
// This is NOT the real component: it holds only the members that PriraTor's code uses,
// written from that code (VectorList.ReadSlice builds a ViewportLayout). Nothing is drawn,
// and Unlock, Eyeshot's licence check, refuses every key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Graphics
{
    public enum backgroundStyleType { Solid, LinearGradient }

    public class BackgroundSettings
    {
        public backgroundStyleType StyleMode { get; set; }

        public BackgroundSettings(backgroundStyleType style, Color color1, Color color2, Color color3, double value, Image image)
        {
            StyleMode = style;
        }
    }
}

namespace devDept.Eyeshot
{
    public enum toolBarPositionType { HorizontalTopCenter }
    public enum toolBarButtonStyleType { PushButton, ToggleButton }
    public enum displayType { Rendered }
    public enum originSymbolStyleType { Ball }
    public enum modifierKeys { None, Shift, Ctrl }
    public enum rotationType { Trackball }
    public enum rotationCenterType { Viewport }
    public enum zoomStyleType { Exponential }
    public enum projectionType { Perspective }

    /// <summary>The control that would show the scene. It shows nothing here.</summary>
    public class ViewportLayout : Control, ISupportInitialize
    {
        readonly Grid defaultGrid = new Grid();

        public List<Viewport> Viewports { get; private set; }
        public LayerList Layers { get; private set; }
        public EntityList Entities { get; private set; }

        /// <summary>The first viewport's grid (an own grid when there is no viewport).</summary>
        public Grid Grid
        {
            get { return Viewports.Count > 0 && Viewports[0].Grid != null ? Viewports[0].Grid : defaultGrid; }
        }

        public ViewportLayout()
        {
            Viewports = new List<Viewport>();
            Layers = new LayerList();
            Entities = new EntityList();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>Eyeshot's licence check. The stand-in has no licence to grant: it refuses every key.</summary>
        public void Unlock(string key)
        {
            throw new InvalidOperationException("Eyeshot licence check: the key was refused (the Eyeshot stand-in accepts no licence key)");
        }
    }

    public class LayerList : List<Layer>
    {
        /// <summary>Adds the layer and returns its index.</summary>
        public new int Add(Layer layer)
        {
            base.Add(layer);
            return Count - 1;
        }
    }

    public class EntityList : List<Entity>
    {
        /// <summary>Adds the entity; the layer index is not kept.</summary>
        public void Add(Entity entity, int layerIndex)
        {
            // The layerIndex argument is ignored in this stub, whereas Eyeshot's
            // Entities.Add(entity, layerIndex) puts the entity on that layer.
            Add(entity);
        }
    }

    public class Layer
    {
        public string Name { get; set; }
        public Color Color { get; set; }

        public Layer(string name, Color color, string lineType, double lineWeight, bool visible)
        {
            // This stub keeps only the name and colour, while Eyeshot's Layer also keeps the line
            // weight and visibility it is given.
            Name = name;
            Color = color;
        }
    }

    public class Legend
    {
        public Legend(double min, double max, string title, string subtitle, System.Drawing.Point position, Size itemSize,
            bool flag1, bool flag2, bool flag3, string formatString, Color color1, Color color2, Color color3,
            Font titleFont, Font textFont, Color[] colorTable)
        {
        }
    }

    public class ToolBarButton
    {
        public ToolBarButton(Image image, string name, string toolTipText, toolBarButtonStyleType style, bool visible)
        {
        }
    }

    public class ToolBar
    {
        public ToolBar(toolBarPositionType position, bool visible, ToolBarButton[] buttons)
        {
        }
    }

    public class Camera
    {
        public Camera(Point3D target, double distance, Quaternion rotation, projectionType projection, double fieldOfView, double zoomFactor)
        {
        }
    }

    public class Grid
    {
        public bool Visible { get; set; }

        public Grid() { Visible = true; }

        public Grid(Point3D min, Point3D max, double step, Plane plane, Color color1, Color color2,
            bool flag1, bool flag2, bool flag3) : this()
        {
        }
    }

    public class OriginSymbol
    {
        public OriginSymbol(double size, originSymbolStyleType style, Font font, Color color, Color colorX, Color colorY, Color colorZ,
            string label, string labelX, string labelY, string labelZ, bool flag1, bool flag2)
        {
        }
    }

    public class MouseButton
    {
        public MouseButton(MouseButtons button, modifierKeys modifier)
        {
        }
    }

    public class RotateSettings
    {
        public RotateSettings(MouseButton mouseButton, double step, bool flag, double factor, rotationType rotation, rotationCenterType center)
        {
        }
    }

    public class ZoomSettings
    {
        public ZoomSettings(MouseButton mouseButton, int step, bool flag1, zoomStyleType style, bool flag2, double factor, Color color)
        {
        }
    }

    public class PanSettings
    {
        public PanSettings(MouseButton mouseButton, int step, bool flag)
        {
        }
    }

    public class Viewport
    {
        public Grid Grid { get; set; }

        public Viewport(System.Drawing.Point location, Size size, BackgroundSettings background, Camera camera, ToolBar toolBar,
            Legend[] legends, displayType displayMode, bool flag1, bool flag2, bool flag3, Grid grid, OriginSymbol originSymbol,
            bool flag4, RotateSettings rotate, ZoomSettings zoom, PanSettings pan)
        {
            // Of all the arguments, this stub keeps only the grid. Eyeshot's Viewport also applies
            // the background, camera, toolbar and other settings it is given.
            Grid = grid;
        }
    }
}
