/*
 * Holds a menu entry's title, icon text and page type to show.
 */
using System;
using Xamarin.Forms;

namespace pacquiaovideo.MenutItems
{
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }
    }
}
