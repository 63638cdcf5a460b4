// Does the host's part, as the README's command runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ThunderRoad;
using UnityEngine;

// args[0] holds the module's settings as JSON and args[1] holds a JSON list of damagers.
ButterStabs.ButterStabs module = JsonConvert.DeserializeObject<ButterStabs.ButterStabs>(File.ReadAllText(args[0]));
List<CatalogData> damagers = Catalog.GetDataList(Catalog.Category.Damager);
// The damagers join the catalog's own list before loading, since the coroutine edits that list's
// entries, which are then printed.
damagers.AddRange(JsonConvert.DeserializeObject<List<DamagerData>>(File.ReadAllText(args[1])));
// Nothing runs coroutines here, so MoveNext is called until it returns false.
IEnumerator load = module.OnLoadCoroutine();
while (load.MoveNext())
{
}
Console.WriteLine(JsonConvert.SerializeObject(damagers, Formatting.Indented, new StringEnumConverter()));

Item held = LoadItem(true);
Item free = LoadItem(false);
// (0, 0.6, 0.8) has length 1; the held item keeps a null flyDirRef.
free.flyDirRef = new Transform { forward = new Vector3 { y = 0.6f, z = 0.8f } };
for (int frame = 0; frame < 3; frame++)
{
    held.gameObject.SendMessage("Update");
    free.gameObject.SendMessage("Update");
}
Console.WriteLine($"held item velocity: {held.rb.velocity}\nfree item velocity: {free.rb.velocity}");

static Item LoadItem(bool gripped)
{
    Item item = new GameObject().AddComponent<Item>();
    item.isPenetrating = true;
    item.isGripped = gripped;
    item.Load();
    return item;
}
