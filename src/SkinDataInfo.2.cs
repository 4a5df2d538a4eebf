using System;
using any = System.Object;
