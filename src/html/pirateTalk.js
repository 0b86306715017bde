// Rewrites the page's text in pirate talk, word by word, keeping a capital first letter.
(function () {
    var pirate = {
        hello: "ahoy", hi: "ahoy", my: "me", friend: "matey", you: "ye", your: "yer", is: "be", are: "be",
        yes: "aye", no: "nay", the: "th'", of: "o'", and: "an'", for: "fer", stop: "avast"
    };

    function walk(node) {
        if (node.nodeType === 3) {
            node.nodeValue = node.nodeValue.replace(/[A-Za-z]+/g, function (word) {
                var said = pirate[word.toLowerCase()] || word;
                return word[0] === word[0].toUpperCase() ? said[0].toUpperCase() + said.slice(1) : said;
            });
        } else if (node.nodeName !== "SCRIPT" && node.nodeName !== "STYLE") {
            for (var i = 0; i < node.childNodes.length; i++) {
                walk(node.childNodes[i]);
            }
        }
    }

    walk(document.body);
})();
