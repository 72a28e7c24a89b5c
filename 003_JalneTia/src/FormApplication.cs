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
global using Google.Apis.Auth.OAuth2;
global using Google.Apis.Calendar.v3;
global using Google.Apis.Services;
global using GoogleApi.Entities.Common;
global using GoogleApi.Entities.Places.AutoComplete.Request;
global using GoogleApi.Entities.Places.Common.Enums;
global using GoogleApi.Entities.Places.Details.Request.Enums;
global using GoogleApi.Entities.Places.Search.NearBy.Request;
global using GoogleApi.Entities.Places.Search.NearBy.Request.Enums;
global using Microsoft.Maui.Controls;
global using Microsoft.Maui.Graphics;
global using Microsoft.Maui.Graphics.Platform;
global using Microsoft.Maui.Media;
global using NativeMedia;
global using Newtonsoft.Json;
global using PhoneNumbers;
global using SkiaSharp;
global using SkiaSharp.Extended.Svg;
global using Mellatra.Core;
global using Mellatra.Core.Infrastructure.Push.EventArgs;
global using Event = Google.Apis.Calendar.v3.Data.Event;
global using Image = Microsoft.Maui.Controls.Image;
global using RalveRel.BusinessClient.Common;
global using RalveRel.BusinessClient.Common.Controls;
global using ModelDesigner;
global using Mellatra.Core.Helpers.Extensions;
global using Mellatra.Model.CustomerObjects;
global using Mellatra.Model.CustomerObjects.Collections;
global using Mellatra.Model.CustomerObjects.Enums;
global using Mellatra.Model.EstimateObjects;
global using Mellatra.Model.EstimateObjects.Collections;
global using Mellatra.Model.EstimateObjects.Enums;
global using Mellatra.Model.LeadObjects;
global using Mellatra.Model.LeadObjects.Collections;
global using Mellatra.Model.LeadObjects.EventArguments;
global using Mellatra.Model.LeadObjects.Enums;
global using Mellatra.Model.Services.Configuration.Messages.Requests;
global using Mellatra.Model.Services.Configuration.Messages.Responses;
global using Mellatra.Model.EstimateTemplateObjects.Enums;
global using Mellatra.Model.InvoiceObjects.Enums;
global using GalleNia.ModelBinder;
global using Binding = Microsoft.Maui.Controls.Binding;
global using Color = Microsoft.Maui.Graphics.Color;
global using Colors = Microsoft.Maui.Graphics.Colors;
global using DiscountType = Mellatra.Model.EstimateObjects.Enums.DiscountType;
global using Point = Microsoft.Maui.Graphics.Point;
global using Size = Microsoft.Maui.Graphics.Size;
global using SkiaSharp.Extended;
global using Mellatra.CommonServices.LogicalCalendarCreator;
global using Mellatra.Core.Controls;
global using Mellatra.Model.EstimateTemplateObjects.Collections;
global using Mellatra.Model.EstimateTemplateObjects.Models;
global using Mellatra.Model.InvoiceObjects.Collections;
global using Mellatra.Model.InvoiceObjects.Models;
global using Mellatra.Model.JobObjects;
global using Mellatra.Model.JobObjects.Collections;
global using Mellatra.Model.JobObjects.Enums;
global using Mellatra.Model.LeadObjects.Controls;
global using Visibility = Microsoft.Maui.Controls.Visibility;

namespace JalneTia;

public partial class FormApplication : Application
{
    /// <summary>
    /// The main view is injected, so the app starts with MainFormsView as its page and builds no
    /// other page here.
    /// </summary>
    public FormApplication(MainFormsView mainFormsView)
    {
        InitializeComponent();

        // This page is set in the constructor, so it is in place before the application's first
        // window is created.
        MainPage = mainFormsView;
    }
}
