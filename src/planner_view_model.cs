/*
 * Holds the planner window's inputs and hands them to planner_model.generate_route. They are
 * loaded from user settings on construction, and each change is written straight back. Every
 * setter stores its field, saves the settings and raises a change notice through the base class,
 * so the values carry over between sessions.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

using Layer_Functions;
using Block_Functions;
using Transaction_Functions;
using User_Functions;
using UI_Functions;

namespace Route_Planner
{
    public class planner_view_model : base_vm
    {
        /// <summary>
        /// Choices offered for Unit; Generate treats only inch specially.
        /// </summary>
        private List<string> _units_list;
        private double _scale_factor;
        private double _min_dist, _max_dist;
        private string _unit;
        private bool _is_directional;

        public planner_view_model()
        {

            _units_list = new List<string>();
            _units_list.Add("mm");
            _units_list.Add("inch");

            // Assigning through the properties also saves the settings once per property during
            // construction.
            Max_Dist = Properties.Settings.Default.max_dist;
            Min_Dist = Properties.Settings.Default.min_dist;
            Factor = Properties.Settings.Default.scale_factor;
            Unit = Properties.Settings.Default.unit;
            Is_Directional = Properties.Settings.Default.directional;
            
            // Is_Not_Directional is set only here, as the opposite of the loaded flag, and stays
            // false when the route is directional.
            if(!Is_Directional)
            {
                Is_Not_Directional = true;
            }
        }
        public void Generate()
        {
            // Any unit text other than inch, including mm, maps to millimetres.
            UnitsValue unit = Unit == "inch" ? UnitsValue.Inches : UnitsValue.Millimeters;
            planner_model.generate_route(Is_Directional, Factor, Max_Dist, Min_Dist, unit);
        }
        public List<string> Units_List
        {
            get { return _units_list; }
        }
        public double Max_Dist
        {
            get { return _max_dist; }
            set
            {
                _max_dist = value;

                // Each assignment is saved at once, before any generation runs.
                Properties.Settings.Default.max_dist = value;
                Properties.Settings.Default.Save();

                OnPropertyChanged(nameof(Max_Dist));
            }
        }
        public double Min_Dist
        {
            get { return _min_dist; }
            set
            {
                _min_dist = value;

                Properties.Settings.Default.min_dist = value;
                Properties.Settings.Default.Save();

                OnPropertyChanged(nameof(Min_Dist));
            }
        }
        public double Factor
        {
            get { return _scale_factor; }
            set
            {
                _scale_factor = value;

                Properties.Settings.Default.scale_factor = value;
                Properties.Settings.Default.Save();

                OnPropertyChanged(nameof(Factor));
            }
        }
        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;

                Properties.Settings.Default.unit = value;
                Properties.Settings.Default.Save();

             
                OnPropertyChanged(nameof(Unit));
            }
        }
        public bool Is_Directional
        {
            get => _is_directional;
            set
            {
                _is_directional = value;

                Properties.Settings.Default.directional = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(Is_Directional));
            }
        }

        /// <summary>
        /// The property is getter-only, so it raises no change notice and keeps the value set by
        /// the constructor.
        /// </summary>
        public bool Is_Not_Directional { get; }
    }
}
