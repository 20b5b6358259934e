/*
 * An enum of two key kinds: IdFst (0) and IdZewn (1).
 */
namespace Forest.Synchronizator {

    public enum KluczEnum {

        IdFst,

        IdZewn,
    }
}
