// The main page's navigation: menu links and the page form load Home/GetContent (which answers as
// text/plain) into #content; the toolbar's import sends the chosen file as the UTF-16 text that
// Home/LoadConfiguration reads, then shows the page again with the imported values.
function loadContent(method, url, body) {
    var request = new XMLHttpRequest();
    request.open(method, url);
    request.onload = function () { document.getElementById('content').innerHTML = request.responseText; };
    request.send(body);
}

document.addEventListener('click', function (e) {
    var link = e.target.closest('a.page-link');
    if (!link) return;
    e.preventDefault();
    loadContent('GET', link.href, null);
});

document.addEventListener('submit', function (e) {
    if (e.target.id !== 'page-form') return;
    e.preventDefault();
    loadContent('POST', e.target.action, new URLSearchParams(new FormData(e.target)));
});

function importConfiguration(input) {
    var reader = new FileReader();
    reader.onload = function () {
        var text = reader.result, body = new Uint8Array(text.length * 2);
        for (var i = 0; i < text.length; i++) {
            body[2 * i] = text.charCodeAt(i) & 255;
            body[2 * i + 1] = text.charCodeAt(i) >> 8;
        }
        var request = new XMLHttpRequest();
        request.open('POST', '/Home/LoadConfiguration');
        request.onload = function () { loadContent('GET', '/Home/GetContent', null); };
        request.send(body);
    };
    reader.readAsText(input.files[0]);
}
