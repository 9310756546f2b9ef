// The host (plays Unity's part, not Unity's code): the prefabs that the Unity project holds as
// assets, built in code under Engine.AssetMode (no life cycle, never in a scene). Each carries what
// its scripts read; art, sound and textures are blank placeholders named after their role.
using UnityEngine;
using UnityEngine.UI;
using UnitSampleGameScripts;

namespace Host
{
    /// <summary>
    /// Creates the prefab objects the game scene hands to its scripts: the colonizer, soldier and
    /// blood cell units, the soldier's spear template, the colonizer cloud, seven chemical pockets
    /// plus hot and cold regions, map icons and scenery. Build returns the filled set. It turns on
    /// Engine.AssetMode, calls the private makers with the spear before the soldier that keeps it
    /// as its template, and restores the earlier mode even when a maker throws. The makers share
    /// helpers that add positioned child parts, particle emitters, unit physics with animation
    /// clips, and a fresh named material for each renderer. MakeTexture and MakeSprite are public;
    /// they give blank 1-by-1 images, which the scene builder also uses.
    /// </summary>
    public class Prefabs
    {
        /// <summary>
        /// Set only by Build. Soldier keeps a reference to the SoldierSpear component of this same
        /// set's SoldierSpear object, so the two belong together.
        /// </summary>
        public GameObject Colonizer, Soldier, BloodCell, SoldierSpear, ColonizerCloud, FOWPlane, UnitIcon, FowIcon;
        public GameObject Glucose, Protein, Sulphur, Calcium, Magnesium, Arsenic, Alcohol, HotRegion, ColdRegion;
        public GameObject PlateletDoodad, BloodCellDoodad, PlateletAO, BackgroundPlane;

        // Rigidbodies of units: no gravity (the level is a plane), light, and damped so that pushes
        // (fission, charge, spear hits) slide a unit some metres and spins settle.
        const float UnitMass = 1f, UnitDrag = 3f, UnitAngularDrag = 5f;

        /// <summary>
        /// Creates a fresh set of prefab objects on each call and caches nothing, so two calls give
        /// two independent sets, each with its own materials.
        /// </summary>
        public static Prefabs Build()
        {
            // The previous mode is kept rather than assumed to be false. The finally block writes
            // it back, so AssetMode ends as it began even if a maker throws.
            bool was = Engine.AssetMode;
            Engine.AssetMode = true;
            try {
                var p = new Prefabs();
                // The spear is made first because MakeSoldier takes its SoldierSpear component as
                // the soldier's template.
                p.SoldierSpear = MakeSoldierSpear();
                p.Colonizer = MakeColonizer();
                p.Soldier = MakeSoldier(p.SoldierSpear.GetComponent<SoldierSpear>());
                p.BloodCell = MakeBloodCell();
                p.ColonizerCloud = MakeCloud();
                // The fog plane is only a named object with a mesh renderer; it has no collider or
                // script.
                p.FOWPlane = new GameObject("FOWPlane");
                Mesh(p.FOWPlane, "FOWPlane");
                p.UnitIcon = Icon("UnitIcon", Color.white);
                // Same blank sprite as UnitIcon but white at a quarter alpha, so a fog icon shows
                // only faintly.
                p.FowIcon = Icon("FowIcon", new Color(1f, 1f, 1f, 0.25f));
                // Chemical pockets, each with its particle script; the grid name of the chemical is
                // the prefab's name.
                p.Glucose = Chemical<Nutrient1Particle>("Glucose", new Color(1f, 0.9f, 0.3f, 0.5f));
                // Each pocket uses one colour for both its particle start colour and its additive
                // material tint. The nutrients use alpha 0.5, the mutagens 0.3 and the two damage
                // chemicals 0.7.
                p.Protein = Chemical<Nutrient2Particle>("Protein", new Color(1f, 0.6f, 0.7f, 0.5f));
                p.Sulphur = Chemical<Mutagen1Particle>("Sulphur", new Color(0.9f, 0.9f, 0.1f, 0.3f));
                p.Calcium = Chemical<Mutagen2Particle>("Calcium", new Color(0.9f, 0.9f, 0.9f, 0.3f));
                p.Magnesium = Chemical<Mutagen3Particle>("Magnesium", new Color(0.6f, 0.8f, 1f, 0.3f));
                p.Arsenic = Chemical<Damage1Particle>("Arsenic", new Color(0.4f, 1f, 0.3f, 0.7f));
                p.Alcohol = Chemical<Damage2Particle>("Alcohol", new Color(0.7f, 0.3f, 1f, 0.7f));
                // The only temperature particle script is the cold one; it tints by strength, which
                // suits the hot region too (red instead of blue).
                p.HotRegion = Chemical<TemperatureColdChemicalParticle>("HotRegion", new Color(1f, 0.3f, 0.1f, 0.5f));
                p.ColdRegion = Chemical<TemperatureColdChemicalParticle>("ColdRegion", new Color(0.2f, 0.5f, 1f, 0.5f));
                // Scenery has only a mesh renderer with its own material; of these four,
                // PlateletAO alone gets a script, the Spin below.
                p.PlateletDoodad = Doodad("PlateletDoodad");
                p.BloodCellDoodad = Doodad("BloodCellDoodad");
                p.PlateletAO = Doodad("PlateletAO");
                Spin spin = p.PlateletAO.AddComponent<Spin>();
                spin.speedX = 3f;
                spin.speedY = 8f;
                spin.speedZ = 2f;
                p.BackgroundPlane = Doodad("BackgroundPlane");
                return p;
            }
            finally {
                Engine.AssetMode = was;
            }
        }

        /// <summary>
        /// Parts and emitters are made first, then UnitBody and the Colonizer script, whose fields
        /// are pointed at them. The colonizer has a cloud emitter that the soldier lacks.
        /// </summary>
        static GameObject MakeColonizer()
        {
            var go = new GameObject("Colonizer");
            // The tail sits 4 units behind the body along local -z, so the unit's front is +z.
            GameObject tail = Part(go, "Tail", "ColonizerTail", new Vector3(0, 0, -4));
            GameObject body = Part(go, "Body", "ColonizerBody", Vector3.zero);
            ParticleSystem digestion = Particles(go, "DigestionParticles");
            ParticleSystem cloud = Particles(go, "CloudParticles");
            ParticleSystem n1 = Particles(go, "AbsorbNutrient1Particles");
            ParticleSystem n2 = Particles(go, "AbsorbNutrient2Particles");
            ParticleSystem m1 = Particles(go, "AbsorbMutation1Particles");
            ParticleSystem m2 = Particles(go, "AbsorbMutation2Particles");
            ParticleSystem m3 = Particles(go, "AbsorbMutation3Particles");
            // Collider radius 5, the same value written into footprint below; change both
            // together.
            UnitBody(go, 5f);
            var c = go.AddComponent<Colonizer>();
            c.type = Unit.UnitType.Colonizer;
            c.footprint = 5f;
            c.tail = tail;
            c.body = body;
            c.digestionParticleSystem = digestion;
            c.cloudParticleSystem = cloud;
            c.absorbNutrient1ParticleSystem = n1;
            c.absorbNutrient2ParticleSystem = n2;
            c.absorbMutation1ParticleSystem = m1;
            c.absorbMutation2ParticleSystem = m2;
            c.absorbMutation3ParticleSystem = m3;
            return go;
        }

        /// <summary>
        /// Same layout as the colonizer, with three tails, a Dna part, nine spear slots and a
        /// trigger for the spears' reach. One footprint value serves as slot radius, collider
        /// radius and the script's field.
        /// </summary>
        static GameObject MakeSoldier(SoldierSpear spear)
        {
            const float footprint = 6f;
            var go = new GameObject("Soldier");
            // The tails spread 1.5 to each side, and the middle one sits half a unit further back.
            GameObject tail1 = Part(go, "Tail1", "SoldierTail", new Vector3(-1.5f, 0, -5));
            GameObject tail2 = Part(go, "Tail2", "SoldierTail", new Vector3(0, 0, -5.5f));
            GameObject tail3 = Part(go, "Tail3", "SoldierTail", new Vector3(1.5f, 0, -5));
            GameObject body = Part(go, "Body", "SoldierBody", Vector3.zero);
            GameObject dna = Part(go, "Dna", "SoldierDna", Vector3.zero);
            ParticleSystem digestion = Particles(go, "DigestionParticles");
            ParticleSystem n1 = Particles(go, "AbsorbNutrient1Particles");
            ParticleSystem n2 = Particles(go, "AbsorbNutrient2Particles");
            ParticleSystem m1 = Particles(go, "AbsorbMutation1Particles");
            ParticleSystem m2 = Particles(go, "AbsorbMutation2Particles");
            ParticleSystem m3 = Particles(go, "AbsorbMutation3Particles");
            // Nine spear slots on the body's rim, fanned over the front, each facing outward.
            var slots = new GameObject[9];
            for (int i = 0; i < slots.Length; i++) {
                // Angles run from -100 to +100 in 25-degree steps: i = 0 gives -100, i = 4 gives 0
                // (straight ahead), i = 8 gives +100.
                float angle = -100f + i * 25f;
                slots[i] = new GameObject("BarbSlot" + i);
                slots[i].transform.SetParent(go.transform, false);
                slots[i].transform.localRotation = Quaternion.Euler(0, angle, 0);
                // Rotating the forward offset puts each slot on a circle of radius footprint. At 0
                // degrees the slot is at (0, 0, 6); at -100 degrees it is at about (-5.91, 0,
                // -1.04), just behind the side.
                slots[i].transform.localPosition = slots[i].transform.localRotation * new Vector3(0, 0, footprint);
            }
            // The soldier's reach: enemies inside arm its spears.
            var reach = new GameObject("BarbReach");
            reach.transform.SetParent(go.transform, false);
            var reachCollider = reach.AddComponent<SphereCollider>();
            reachCollider.isTrigger = true;
            // Radius 20, more than three times the soldier's footprint of 6.
            reachCollider.radius = 20f;
            SpearTriggerParent trigger = reach.AddComponent<SpearTriggerParent>();
            UnitBody(go, footprint);
            var s = go.AddComponent<Soldier>();
            s.type = Unit.UnitType.Soldier;
            s.footprint = footprint;
            s.tail1 = tail1;
            s.tail2 = tail2;
            s.tail3 = tail3;
            s.body = body;
            s.dna = dna;
            s.spearLocations = slots;
            s.spearParent = trigger;
            // The template is the spear prefab's component, not a child of this soldier.
            s.spearTemplate = spear;
            s.digestionParticleSystem = digestion;
            s.absorbNutrient1ParticleSystem = n1;
            s.absorbNutrient2ParticleSystem = n2;
            s.absorbMutation1ParticleSystem = m1;
            s.absorbMutation2ParticleSystem = m2;
            s.absorbMutation3ParticleSystem = m3;
            return go;
        }

        static GameObject MakeSoldierSpear()
        {
            var go = new GameObject("SoldierSpear");
            // Mesh sets _DissolveAmount to 0 on every new material; the spear's own material is
            // then raised to 1, which leaves the other parts at 0.
            Mesh(go, "SoldierSpear").sharedMaterial.SetFloat("_DissolveAmount", 1f);
            // The barb's tip, a little ahead of its slot; a trigger so it reports what it touches.
            var tip = go.AddComponent<SphereCollider>();
            tip.isTrigger = true;
            tip.radius = 2f;
            // Centre 2 ahead with radius 2, so the sphere spans local z from 0 to 4.
            tip.center = new Vector3(0, 0, 2f);
            var spear = go.AddComponent<SoldierSpear>();
            spear.tip = tip;
            // A 1-by-1 blank texture named after its role.
            spear.disolve2 = MakeTexture("SoldierSpearDissolve2");
            return go;
        }

        static GameObject MakeBloodCell()
        {
            var go = new GameObject("BloodCell");
            Part(go, "Body", "BloodCell", Vector3.zero);
            UnitBody(go, 6f);
            // The blood cell gets only a body part and UnitBody, with the Platelett script typed
            // as BloodCell; it has no particle emitters.
            var cell = go.AddComponent<Platelett>();
            cell.type = Unit.UnitType.BloodCell;
            return go;
        }

        static GameObject MakeCloud()
        {
            var go = new GameObject("ColonizerCloud");
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            // Emits from the start, unlike the units' particle children, which Particles creates
            // switched off.
            ps.enableEmission = true;
            Tinted(go, "ColonizerCloud", new Color(0.3f, 0.8f, 0.3f, 0.25f));
            var sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 1f;
            var cloud = go.AddComponent<ColonizerCloudObject>();
            cloud._particle = ps;
            cloud.sphereCollider = sphere;
            return go;
        }

        /// <summary>
        /// Generic over the particle script, so one maker serves all nine pockets and regions. The
        /// script is added last, after its particle system and material exist.
        /// </summary>
        static GameObject Chemical<T>(string name, Color tint) where T : ChemicalParticle
        {
            var go = new GameObject(name);
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            ps.startColor = tint;
            // The material takes the chemical's name with Particle appended, so Glucose becomes
            // GlucoseParticle, while the object keeps the bare name.
            Tinted(go, name + "Particle", tint);
            go.AddComponent<T>();
            return go;
        }

        static GameObject Doodad(string name)
        {
            var go = new GameObject(name);
            Mesh(go, name);
            return go;
        }

        static GameObject Icon(string name, Color color)
        {
            // Created with a RectTransform so the icon can sit under a canvas as a UI element.
            var go = new GameObject(name, typeof(RectTransform));
            Image image = go.AddComponent<Image>();
            image.sprite = MakeSprite(name);
            image.color = color;
            return go;
        }

        // ---- parts ----

        static readonly string[] Clips = { "Idle", "Forward", "Left", "Right", "Digestion", "ColonizerCloud", "Die", "Burst", "Birth", "Mitosis" };

        // What every unit body has: a rigidbody, its solid collider of the footprint's radius, and
        // the legacy Animation with one clip per AnimationType.
        static void UnitBody(GameObject go, float radius)
        {
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.mass = UnitMass;
            rb.drag = UnitDrag;
            rb.angularDrag = UnitAngularDrag;
            // A solid, non-trigger sphere whose radius is the argument; each maker passes its
            // footprint.
            go.AddComponent<SphereCollider>().radius = radius;
            Animation animation = go.AddComponent<Animation>();
            foreach (string name in Clips) {
                // Mitosis, Birth and Die get 2 seconds; the other seven clips get 1 second.
                float length = name == "Mitosis" || name == "Birth" || name == "Die" ? 2f : 1f;
                var clip = new AnimationClip { name = name, length = length };
                // Each clip is registered under its own name, so it can be played by that name.
                animation.AddClip(clip, name);
            }
        }

        static GameObject Part(GameObject parent, string name, string material, Vector3 localPosition)
        {
            var go = new GameObject(name);
            // False keeps the given position local to the parent rather than in world space.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            Mesh(go, material);
            return go;
        }

        // A particle emitter child, off until the unit's animation switches it on.
        static ParticleSystem Particles(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            // Off at creation; every such emitter is tinted white at half alpha.
            ps.enableEmission = false;
            Tinted(go, name, new Color(1f, 1f, 1f, 0.5f));
            return ps;
        }

        static Renderer Mesh(GameObject go, string material)
        {
            MeshRenderer r = go.AddComponent<MeshRenderer>();
            // A new Material on each call, named after the part's role, so changing one renderer's
            // material (as with the spear's dissolve) touches no other part.
            r.sharedMaterial = new Material(Shader.Find("Unit")) { name = material };
            r.sharedMaterial.SetFloat("_DissolveAmount", 0f);
            return r;
        }

        static void Tinted(GameObject go, string material, Color tint)
        {
            Renderer r = go.AddComponent<Renderer>();
            // An additive particle material whose colour comes from _TintColor.
            r.sharedMaterial = new Material(Shader.Find("Particles/Additive")) { name = material };
            r.sharedMaterial.SetColor("_TintColor", tint);
        }

        public static Texture2D MakeTexture(string name)
        {
            return new Texture2D(1, 1) { name = name };
        }

        public static Sprite MakeSprite(string name)
        {
            // The rect covers the whole 1-by-1 texture, and the pivot is its centre.
            return Sprite.Create(MakeTexture(name), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }
    }
}
