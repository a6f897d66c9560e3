// The host's command language: each line is one thing the player does (see README).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Commands
    {
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Runs one line; returns what it prints, if anything.</summary>
        public static string Run(string line)
        {
            var hash = line.IndexOf('#');
            if (hash >= 0) line = line[..hash];
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return null;
            var arg = a.Length > 1 ? string.Join(' ', a.Skip(1)) : null;
            switch (a[0])
            {
                case "wait":
                    Engine.Run(Num(a[1]));
                    return null;
                case "press":
                    Action(a[1]).Press();
                    break;
                case "hold":
                    Action(a[1]).Hold(a.Length > 3 ? new Vector2(Num(a[2]), Num(a[3])) : a.Length > 2 ? Num(a[2]) : 1f);
                    break;
                case "release":
                    Action(a[1]).Release();
                    break;
                case "scroll":
                    Action("HotbarScroll").Press(Num(a[1]));
                    break;
                case "key":
                    UnityEngine.Input.PressKey(Enum.Parse<KeyCode>(a[1]));
                    break;
                case "enter":
                case "leave":
                    Touch(Find(arg), a[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit");
                    break;
                case "click":
                    foreach (var h in Visible(arg).GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData());
                    break;
                case "hover":
                    foreach (var h in Visible(arg).GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
                    break;
                case "set":
                    var target = Visible(string.Join(' ', a.Skip(1).SkipLast(1)));
                    if (target.TryGetComponent<TMP_Dropdown>(out var dropdown)) dropdown.value = (int)Num(a[^1]);
                    else target.GetComponent<Slider>().value = Num(a[^1]);
                    break;
                case "load":
                    // The scene loads at the end of a frame and is shown in the next.
                    SceneManager.LoadScene(a[1]);
                    Engine.Frame();
                    break;
                case "show":
                    return Inspector.Show(Find(arg));
                case "tree":
                    return Inspector.Tree();
                default:
                    throw new ArgumentException($"unknown command '{a[0]}'");
            }
            Engine.Frame();
            return null;
        }

        static InputAction Action(string name) =>
            Object.FindObjectOfType<PlayerInput>()?.actions.FindAction(name) ?? throw new ArgumentException($"no input action '{name}' here");

        /// <summary>A root name and child names joined by '/'.</summary>
        public static GameObject Find(string path)
        {
            var names = (path ?? "").Split('/');
            var t = Engine.RootObjects().FirstOrDefault(r => r.name == names[0])?.transform;
            foreach (var n in names.Skip(1))
                t = t?.Find(n);
            return t ? t.gameObject : throw new ArgumentException($"no object '{path}'");
        }

        static GameObject Visible(string path)
        {
            var go = Find(path);
            return go.activeInHierarchy ? go : throw new ArgumentException($"'{path}' is not active");
        }

        /// <summary>The player's collider and the object's touch: both sides hear it, as from the physics engine.</summary>
        static void Touch(GameObject go, string message)
        {
            var other = go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>() ?? throw new ArgumentException($"'{go.name}' has no collider");
            var player = Engine.RootObjects().SelectMany(r => r.GetComponentsInChildren<Collider>())
                .FirstOrDefault(c => c.CompareTag("Player")) ?? throw new ArgumentException("no player collider");
            foreach (var (self, touched) in new[] { (other, player), (player, other) })
            {
                self.gameObject.SendMessage(message, touched);
                var body = self.attachedRigidbody;
                if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, touched);
            }
        }
    }

    /// <summary>Prints objects as an inspector would: flags, transform and every component's fields.</summary>
    public static class Inspector
    {
        public static string Tree()
        {
            var sb = new StringBuilder($"scene {SceneManager.GetActiveScene().name}; screen {Screen.width}x{Screen.height} {Screen.fullScreenMode}; "
                                       + $"quality {QualitySettings.names[QualitySettings.GetQualityLevel()]}; cursor visible={Cursor.visible} {Cursor.lockState}\n");
            void Walk(Transform t, int depth)
            {
                sb.Append(new string(' ', depth * 2)).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (inactive)")
                    .Append(" [").Append(string.Join(", ", t.gameObject.GetComponents<Component>().Where(c => c is not Transform).Select(c => c.GetType().Name)))
                    .Append("]\n");
                foreach (Transform c in t) Walk(c, depth + 1);
            }
            foreach (var root in Engine.RootObjects()) Walk(root.transform, 0);
            return sb.ToString().TrimEnd();
        }

        public static string Show(GameObject go)
        {
            var t = go.transform;
            var sb = new StringBuilder($"{go.name} active={go.activeSelf} inHierarchy={go.activeInHierarchy} tag={go.tag} layer={go.layer}\n");
            sb.Append($"  position={t.position} rotation={t.eulerAngles} localScale={t.localScale}");
            if (t is RectTransform r) sb.Append($" anchoredPosition={r.anchoredPosition}");
            foreach (var c in go.GetComponents<Component>().Where(c => c is not Transform))
            {
                sb.Append($"\n  [{c.GetType().Name}]");
                if (c is Behaviour b) sb.Append($" enabled={b.enabled}");
                foreach (var (name, value) in Members(c)) sb.Append($"\n    {name} = {Format(value, 0)}");
            }
            return sb.ToString();
        }

        static System.Collections.Generic.IEnumerable<(string, object)> Members(object o)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var stop = new[] { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };
            for (var type = o.GetType(); type != null && !stop.Contains(type); type = type.BaseType)
            {
                if (type.Assembly == typeof(Engine).Assembly)
                {
                    // Stand-in components: their public values.
                    foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                                 .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead))
                        yield return (p.Name, p.GetValue(o));
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        yield return (f.Name, f.GetValue(o));
                    continue;
                }
                foreach (var f in type.GetFields(flags).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    yield return (f.Name.Replace("<", "").Replace(">k__BackingField", ""), f.GetValue(o));
            }
        }

        static string Format(object v, int depth)
        {
            switch (v)
            {
                case null: return "null";
                case string s: return $"\"{s}\"";
                case Object o: return o ? o.name + (o is Material or Animator or UnityEngine.Audio.AudioMixer ? $" {o}" : "") : "null";
                case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
                case IDictionary d:
                    return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => $"{Format(k, depth + 1)}: {Format(d[k], depth + 1)}")) + "}";
                case IEnumerable e:
                    return "[" + string.Join(", ", e.Cast<object>().Take(30).Select(x => Format(x, depth + 1))) + "]";
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine" || depth > 1 || type.Name.StartsWith("ValueTuple"))
                return v is ITuple tuple ? "(" + string.Join(", ", Enumerable.Range(0, tuple.Length).Select(i => Format(tuple[i], depth + 1))) + ")" : v.ToString();
            return "{" + string.Join(", ", Members(v).Select(m => $"{m.Item1}={Format(m.Item2, depth + 1)}")) + "}";
        }
    }
}
