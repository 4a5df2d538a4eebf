using UnityEngine;
using Steamworks;
