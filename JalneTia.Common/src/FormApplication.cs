/*
 * These global usings make the namespaces visible to every file in the project, and the aliases
 * bind names such as Image, Color, Point, Size and Toolbar to one chosen type each.
 * FormApplication is the MAUI application: it loads its markup and shows the injected
 * MainFormsView as its main page.
 */
global using System;
global using System.Collections.Generic;
global using System.ComponentModel;
global using System.IO;
global using System.Linq;
global using System.Net;
global using System.Reflection;
global using System.Runtime.CompilerServices;
global using System.Threading.Tasks;
global using AutoMapper;
global using GoogleApi.Entities.Common;
global using GoogleApi.Entities.Places.AutoComplete.Request;
global using Microsoft.Maui.Controls;
global using Microsoft.Maui.Graphics;
global using Microsoft.Maui.Graphics.Platform;
global using Microsoft.Maui.Media;
global using Newtonsoft.Json;
global using PhoneNumbers;
global using SkiaSharp;
global using Mellatra.Core;
global using Image = Microsoft.Maui.Controls.Image;
global using Binding = Microsoft.Maui.Controls.Binding;
global using Color = Microsoft.Maui.Graphics.Color;
global using Colors = Microsoft.Maui.Graphics.Colors;
global using Point = Microsoft.Maui.Graphics.Point;
global using Size = Microsoft.Maui.Graphics.Size;
global using Toolbar = JalneTia.Common.Views.Common.Controls.Modern.Toolbar;

namespace JalneTia;

public partial class FormApplication : Application
{
    public FormApplication(MainFormsView mainFormsView)
    {
        InitializeComponent();

        // The main page comes in through the constructor, so whatever builds the application
        // supplies it.
        MainPage = mainFormsView;
    }
}
