// Sends a request to a JSON action of the site and hands the parsed answer to done.
function send(method, url, data, done) {
    var request = new XMLHttpRequest();
    request.open(method, url);
    request.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
    request.onload = function () {
        done(JSON.parse(request.responseText));
    };
    request.send(data);
}
