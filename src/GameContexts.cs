/*
 * Holds the game and input contexts behind a lazily created shared instance, and builds the
 * Position entity index right after construction. The constructor creates both contexts first and
 * then uses reflection to run every public method marked PostConstructor, so those methods can
 * rely on the contexts existing. GetEntitiesWithPosition then looks entities up through that
 * index, using the Position name as the key.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
public class Contexts : Entitas.IContexts {
    static Contexts _sharedInstance;

    public static Contexts sharedInstance {
        get {
            if(_sharedInstance == null) {
                _sharedInstance = new Contexts();
            }

            return _sharedInstance;
        }
        // Assigning replaces the shared instance; assigning null makes the next read build a fresh
        // one.
        set { _sharedInstance = value; }
    }
    public GameContext game { get; set;}
    public InputContext input { get; set;}

    public IContext[] allContexts { get {
        return new IContext[] { game, input };
        } }
    
    public Contexts() {
        game = new GameContext();
        input = new InputContext();

        // GetMethods without flags returns only public methods, and Invoke passes no arguments, so
        // post-constructors must be public and parameterless.
        var postConstructors = GetType().GetMethods()
                                        .Where(method => 
                                            System.Attribute.IsDefined(method, typeof(Entitas.CodeGeneration.Attributes.PostConstructorAttribute)));

        foreach (var postConstructor in postConstructors) {
            postConstructor.Invoke(this, null);
        }
    }

    public void Reset() {
        var allContexts = this.allContexts;
        for(int i = 0; i < allContexts.Length; i++) {
            allContexts[i].Reset();   
        }
    }

    public const string Position = "Position";

    [PostConstructor]
    public void InitializeEntityIndices() {
        game.AddEntityIndex(new Entitas.EntityIndex<GameEntity, IntVector2>(
            Position,
            game.GetGroup(GameMatcher.Position),
            (e, c) => ((PositionComponent)c).value));
    }
}
public static class ContextsExtensions { 
    public static System.Collections.Generic.HashSet<GameEntity> GetEntitiesWithPosition(this GameContext context, IntVector2 value) {
        return ((Entitas.EntityIndex<GameEntity, IntVector2>)context.GetEntityIndex(Contexts.Position)).GetEntities(value);
    }
}
