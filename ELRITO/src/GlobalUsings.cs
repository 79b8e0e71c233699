global using System;
global using System.Collections.Generic;
global using System.ComponentModel;
global using System.Data;
global using System.Linq;
global using System.Text;
global using System.Xml.Serialization;

global using Xamarin.Essentials;
global using Xamarin.Forms;

global using PrivaLix;
global using PrivaLix.page;
global using PrivaLix.viewmodel;
global using PrivaLix.helper;
global using PrivaLix.debug;
global using PrivaLix.interfaces;
global using PrivaLix.service;
