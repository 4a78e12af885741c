// First names the buddy knows, to guess the player's name from the computer's user name
public static class NameList
{
    public static string[] Names = { "James", "John", "Robert", "Michael", "William", "David", "Richard", "Joseph", "Thomas", "Charles",
        "Daniel", "Matthew", "Anthony", "Mark", "Steven", "Paul", "Andrew", "Joshua", "Kevin", "Brian", "Ryan", "Jacob", "Alex", "Sam",
        "Mary", "Patricia", "Jennifer", "Linda", "Elizabeth", "Barbara", "Susan", "Jessica", "Sarah", "Karen", "Lisa", "Nancy", "Emily",
        "Emma", "Olivia", "Sophia", "Anna", "Laura", "Rachel", "Hannah", "Amy", "Kate", "Julia", "Maria" };
}
